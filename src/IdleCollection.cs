/*
 * ScriptableObject asset holding the idle entries that IdleManager loads.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class IdleCollection: ScriptableObject {
    public List<IdleData> Idles;
}
