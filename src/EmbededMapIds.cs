/*
 * Holds two fixed lists of integer map ids, one for lobby and one for stage maps, as static
 * readonly references to mutable lists.
 */
using System.Collections.Generic;

public static class EmbededMapIds
{
    public static readonly List<int> LOBBY_MAP_IDS = new List<int>()
    {
        1, 40000
    };

    public static readonly List<int> STAGE_MAP_IDS = new List<int>()
    {
        1, 2, 3, 4, 5, 6, 7, 8, 9, 10
        ,49001
        ,49002 
        ,49003
        ,49004
    };
}
