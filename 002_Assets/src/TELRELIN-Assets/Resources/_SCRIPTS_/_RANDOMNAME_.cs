/*
 * Each name row constructed during loading appends itself to the static g_TotalName list with its
 * first_name, man_name and woman_name columns.
 */
using System.Collections.Generic;
using TELRELIN.GameData;
using UnityEngine;

namespace TELRELIN.GameData
{
public class _RANDOMNAME_ : _GAMEDATA_<_RANDOMNAME_>
{
    public static List<_RANDOMNAME_> g_TotalName = new List<_RANDOMNAME_>();

    public string pFirstName = GetString("first_name");
    public string pManName = GetString("man_name");
    public string pWomanName = GetString("woman_name");

    public _RANDOMNAME_()
    {
        g_TotalName.Add(this);
    }
}
}
