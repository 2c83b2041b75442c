/*
 * Builds ability functors from a string key and caches them, so each known key yields one shared
 * instance until Clear empties the cache. Get checks the cache first and otherwise maps the key
 * through a fixed switch of four ability families with four levels each. A hit is stored. An
 * unknown key logs an error and returns null, and it is not cached, so each later call for it is
 * looked up and logged again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

static class AbilityFuncFabric
{
    private static readonly Dictionary<string, IAbilityFunc> Funcs = new Dictionary<string, IAbilityFunc>();

    public static void Clear()
    {
        Funcs.Clear();
    }

    public static IAbilityFunc Get(string abilityClass)
    {
        IAbilityFunc func;
        if (Funcs.TryGetValue(abilityClass, out func))
        {
            return func;
        }

        // func is still null here because TryGetValue set it to default, so a key that matches no
        // case reaches the null branch below.
        switch (abilityClass)
        {
            // Fireball
            case "Fireball0": func = new FireballAbility(1, 3, 3, 1); break;
            case "Fireball1": func = new FireballAbility(2, 5, 5, 1); break;
            case "Fireball2": func = new FireballAbility(3, 5, 3, 2); break;
            case "Fireball3": func = new FireballAbility(4, 3, 3, 7); break;

            // Bigfoot
            case "Bigfoot0": func = new BigfootAbility(1); break;
            case "Bigfoot1": func = new BigfootAbility(2); break;
            case "Bigfoot2": func = new BigfootAbility3(true); break;
            case "Bigfoot3": func = new BigfootAbility4(); break;

            // Troll
            case "Troll0": func = new TrollAbility(1, 0, 0, 0); break;
            case "Troll1": func = new TrollAbility(2, 0, 0, 0); break;
            case "Troll2": func = new TrollAbility(3, 15, 3, 2); break;
            case "Troll3": func = new TrollAbility4(15, 5, 2); break;

            // Astrologer
            case "Astrologer0": func = new AstrologerAbility(1); break;
            case "Astrologer1": func = new AstrologerAbility(2); break;
            case "Astrologer2": func = new AstrologerAbility(3); break;
            case "Astrologer3": func = new AstrologerAbility(4); break;
        }

        if (func != null)
        {
            // Add cannot meet a duplicate key, because TryGetValue just missed it.
            Funcs.Add(abilityClass, func);
        }
        else
        {
            Helper.LogError("not found ability functor [" + abilityClass + "]");
        }

        return func;
    }
}
