/*
 * Describes one authored cutscene: identity and bookkeeping strings, plus the ordered command list
 * that CutsceneManager turns into a playable Cutscene. Each constructor fills only the fields
 * passed to it, and unset fields keep the defaults declared here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]

public class CutsceneData
{
    public int id;
    public string name;
    public string owner = "jdoe";
    public string type = "master";
    public string episode = string.Empty;
    public string items = string.Empty;
    public string task = string.Empty;
    public string comment = string.Empty;
    public string note = string.Empty;
    public string status = "1";

    /// <summary>
    /// Commands in authoring order; CreateCutscene builds one command per entry, in this same
    /// order.
    /// </summary>
    public List<CutsceneCommandData> data = new List<CutsceneCommandData>();

    public CutsceneData()
    {
    }

    public CutsceneData(int id, string name)
    {
        this.id = id;
        this.name = name;
    }
    public CutsceneData(int id, string name, string owner, string type, string episode, string items = "", string task = "", string comment = "", string note = "")
    {
        this.id = id;
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }

    /// <summary>
    /// Same as the overload above, but id stays at its default of 0.
    /// </summary>
    public CutsceneData(string name, string owner, string type, string episode, string items = "", string task = "", string comment = "", string note = "")
    {
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }

    public override string ToString()
    {
        return name;
    }
}
