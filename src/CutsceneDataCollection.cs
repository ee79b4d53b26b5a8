/*
 * Asset that holds every authored cutscene; CutsceneManager loads it as "Cutscenes" and looks
 * entries up by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutsceneDataCollection : ScriptableObject
{
    public List<CutsceneData> Cutscenes = new List<CutsceneData>();
}
