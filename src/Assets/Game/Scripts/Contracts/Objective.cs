/*
 * Holds one quest objective: a name, two string lists that the constructor starts empty so they
 * are never null, countdown and move counts, two tag flags, and a link to its Quest.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Objectives are smaller bits of a quest
/// </summary>
public class Objective
{
    public Objective()
    {
        inputs = new List<string>();
        inputUse = new List<string>();
    }

    public string name { get; set; }
    public List<string> inputs { get; set; }
    public List<string> inputUse { get; set; }
    public int countdown { get; set; }
    public int moves { get; set; }

    public Quest quest { get; set; }

    public bool tagExplore { get; set; }
    public bool tagRest { get; set; }

    /// <summary>
    /// Only stores the back-reference to the owning quest.
    /// </summary>
    public void Init(Quest q)
    {
        quest = q;
    }
}
