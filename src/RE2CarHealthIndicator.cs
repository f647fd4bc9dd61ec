/// <summary>
/// Reuses the fuel gauge's bar for the current car's health, scaling 0..1000 down to 0..1.
/// </summary>
public class RE2CarHealthIndicator : RE2FuelIndicator {

    protected override void Update () {
        if (RE2Car.currentCar != null)
            bar.value = RE2Car.currentCar.health / 1000f;
    }
}
