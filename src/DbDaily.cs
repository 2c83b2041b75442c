/*
 * Daily item list, signature-checked: each entry has ids, a resource, a count and a DbResVal
 * reward.
 */
using System;
using System.Collections.Generic;

[Serializable] 
internal class DbDailyItem
{
    public string ReadableId;
    public string Resource;
    public string Name;
    public int Count;
    public DbResVal Reward;
}

[Serializable]
internal class DbDaily : DbSignature
{
    public List<DbDailyItem> Items;
}
