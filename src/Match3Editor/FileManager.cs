/*
 * Declares an empty component that EditorLevelManager references through a serialized field.
 */
using UnityEngine;

namespace Match3Editor
{
    public class FileManager : MonoBehaviour
    {
        
    }
}
