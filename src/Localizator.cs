using System.Collections.Generic;

/// <summary>
/// The game's texts by key (English). A key without a text is shown as it is, which is how level
/// names appear.
/// </summary>
public static class Localizator {
  static readonly Dictionary<string, string> strings = new Dictionary<string, string>() {
    { "Level", "Level" },
    { "money", "Money" },
    { "kills", "Kills" },
    { "deaths", "Deaths" },
    { "comingsoon", "Coming soon" },
    { "Forest_smokechaser_locked", "Locked: finish the previous level first" }
  };

  public static string GetString(string key) {
    string text;
    if (key != null && strings.TryGetValue(key, out text)) {
      return text;
    }
    return key;
  }
}
