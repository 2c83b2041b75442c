using System;
using UnityEngine;

/// <summary>
/// Base of the signed data tables. Signature is the MD5 of the table's JSON taken with Signature
/// set to "check", followed by 17032015: the rule Player.Save signs with.
/// </summary>
[Serializable]
internal class DbSignature
{
    public string Signature;

    /// <summary>
    /// Calls OnBadSignature when Signature does not match the table's contents.
    /// </summary>
    public void CheckSignature()
    {
        var sign = Signature;
        Signature = "check";
        var json = JsonUtility.ToJson(this);
        Signature = sign;
        if (Net.Md5Sum(json + 17032015) != sign)
        {
            OnBadSignature();
        }
    }

    public virtual void OnBadSignature()
    {
        Helper.LogError("Bad signature: " + GetType().Name);
    }
}
