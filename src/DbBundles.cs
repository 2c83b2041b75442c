/*
 * Bundle catalogue: each bundle's version, URL and name, plus link lists that map page, personage
 * and challenge ids to a bundle.
 */
using System;
using System.Collections.Generic;

[Serializable]
internal class DbBundleData
{
    public uint Version;
    public string Url;

    public string Name;
    public int Ch;
}

[Serializable]
internal class DbBundleLink
{
    public int Id;
    public string Name;
    public string Bundle;
}

[Serializable]
internal class DbBundles
{
    public List<DbBundleData> Bundles;
    public List<DbBundleLink> Pages;
    public List<DbBundleLink> Personages;
    public List<DbBundleLink> Challenges;
}
