/*
 * Stores the current round's kill count in PlayerPrefsHelper under a key taken from the property's
 * own name.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;




public static class Stats
{
    public static int killsThisRound
    {
        get
        {
            // The expression tree yields the key "killsThisRound", so renaming the property also
            // changes the stored key.
            string var = GetVariableName(() => killsThisRound);
            return PlayerPrefsHelper.GetInt(var, 0);
        }
        set
        {
            string var = GetVariableName(() => killsThisRound);
            PlayerPrefsHelper.SetInt(var, value);
        }
    }

    static string GetVariableName<T>(Expression<Func<T>> expr)
    {
        MemberExpression body = (MemberExpression)expr.Body;
        return body.Member.Name;
    }
}
