/*
 * Populates a test scene with seated characters. Awake collects the active CharacterControl
 * objects under the scene object named "TestCharacters". Start sorts each child of "Items" into
 * groups by how many locators named "Sit" it holds. Update then shows or hides those groups from
 * the five inspector flags and reseats a random character on every sit of each shown group. Start
 * fills the lists that Update reads, and the lists are only ever appended to, so an object stays
 * in the group Start gave it.
 */
using System.Collections.Generic;
using QuadaTro;
using UnityEngine;

public class MapAreaSitTester : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake as well as from the inspector; every seated character is a clone of a random
    /// entry of this list.
    /// </summary>
    public List<CharacterControl> CharacterPrefabs = new List<CharacterControl>();
    public List<GameObject> messyList = new List<GameObject>();
    public List<GameObject> niceA = new List<GameObject>();
    public List<GameObject> niceB = new List<GameObject>();
    public List<GameObject> niceC = new List<GameObject>();
    /// <summary>
    /// Items with no sit locator; they are hidden at the end of Start and shown only while Others
    /// is set.
    /// </summary>
    private List<GameObject> othersList = new List<GameObject>();

    public List<ItemSitMapLocator> messySits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceASits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceBSits = new List<ItemSitMapLocator>();
    public List<ItemSitMapLocator> niceCSits = new List<ItemSitMapLocator>();


    public bool Messy;
    public bool NiceA;
    public bool NiceB;
    public bool NiceC;
    public bool Others;


    /// <summary>
    /// Count of flags applied by the last refresh; -1 can never equal a count of 0 to 5, so the
    /// first Update always refreshes.
    /// </summary>
    private int _dirty = -1;


    void Awake()
    {
        // GetComponentsInChildren(false) skips inactive objects, so only characters active at
        // Awake become sources for cloning.
        var allChars =

            GameObject.Find("TestCharacters").GetComponentsInChildren<CharacterControl>(false);
        CharacterPrefabs.AddRange(allChars);
    }


    // Start is called before the first frame update
    void Start()
    {
        // Activates the whole tree first because the GetComponentsInChildren calls below skip
        // inactive objects and would otherwise miss sits on hidden variants.
        SetActiveAllChildren(transform, true);
        var items = transform.Find("Items");
        foreach (Transform item in items)
        {
            var list = new List<ItemSitMapLocator>(item.GetComponentsInChildren<ItemSitMapLocator>());
            var sitList = list.FindAll(i => i.name == "Sit");
            // Zero sits means decoration only, one sit means a single-variant item, and more than
            // one means an item with several visual variants, handled below.
            if (sitList.Count == 0)
            {
                othersList.Add(item.gameObject);
            }
            else if (sitList.Count == 1)
            {
                messyList.Add(item.gameObject);
                messySits.AddRange(
                    new List<ItemSitMapLocator>(item.GetComponentsInChildren<ItemSitMapLocator>()
                    ).FindAll(i => i.name == "Sit"));
            }
            else
            {
                // Multi-sit items are expected to have a Visual/Skin child with at least three
                // children, taken in order as variants A, B and C, each keeping only its own sits.
                var trans = item.transform.Find("Visual").Find("Skin");
                if (trans)
                {
                    niceA.Add(trans.GetChild(0).gameObject);
                    niceASits.AddRange(
                        new List<ItemSitMapLocator>(trans.GetChild(0).GetComponentsInChildren<ItemSitMapLocator>()
                        ).FindAll(i => i.name == "Sit"));
                    niceB.Add(trans.GetChild(1).gameObject);
                    niceBSits.AddRange(
                        new List<ItemSitMapLocator>(trans.GetChild(1).GetComponentsInChildren<ItemSitMapLocator>()
                        ).FindAll(i => i.name == "Sit"));
                    niceC.Add(trans.GetChild(2).gameObject);
                    niceCSits.AddRange(
                        new List<ItemSitMapLocator>(trans.GetChild(2).GetComponentsInChildren<ItemSitMapLocator>()
                        ).FindAll(i => i.name == "Sit"));
                }

                // The Visual/Base part, when present, joins the messy group together with its
                // sits.
                var others = item.transform.Find("Visual").Find("Base");
                if (others)
                {
                    messyList.Add(others.gameObject);
                    messySits.AddRange(
                        new List<ItemSitMapLocator>(others.GetComponentsInChildren<ItemSitMapLocator>()).FindAll(i =>
                            i.name == "Sit"));
                }
            }
        }

        othersList.ForEach(i => i.gameObject.SetActive(false));
    }


    // Update is called once per frame
    void Update()
    {
        // Example: Messy and NiceB set gives 2; a refresh runs only when this count differs from
        // the last applied one.
        var newDirty = (Messy ? 1 : 0) + (NiceA ? 1 : 0) + (NiceB ? 1 : 0) + (NiceC ? 1 : 0) + (Others ? 1 : 0);
        if (newDirty != _dirty)
        {
            // Visibility is applied to every group before reseating, so sits in hidden groups keep
            // their old characters but are not shown.
            messyList.ForEach(i => i.gameObject.SetActive(Messy));
            niceA.ForEach(i => i.gameObject.SetActive(NiceA));
            niceB.ForEach(i => i.gameObject.SetActive(NiceB));
            niceC.ForEach(i => i.gameObject.SetActive(NiceC));
            othersList.ForEach(i => i.gameObject.SetActive(Others));


            if (Messy)
                foreach (ItemSitMapLocator sit in messySits)
                {
                    // Removes characters already seated under this sit, so each refresh leaves one
                    // fresh character per sit.
                    new List<CharacterControl>(sit.GetComponentsInChildren<CharacterControl>()).ForEach(c=>Destroy(c.gameObject));
                    var prefab = Instantiate(CharacterPrefabs.GetRandomElement());
                    // Parenting to the sit makes the character hide with its group and lets the
                    // next refresh find and destroy it.
                    prefab.transform.parent = sit.transform;
                    prefab.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, null);
                }


            if (NiceA)
                foreach (ItemSitMapLocator sit in niceASits)
                {
                    new List<CharacterControl>(sit.GetComponentsInChildren<CharacterControl>()).ForEach(c=>Destroy(c.gameObject));
                    var prefab = Instantiate(CharacterPrefabs.GetRandomElement());
                    prefab.transform.parent = sit.transform;
                    prefab.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, null);
                }

            if (NiceB)
                foreach (ItemSitMapLocator sit in niceBSits)
                {
                    new List<CharacterControl>(sit.GetComponentsInChildren<CharacterControl>()).ForEach(c=>Destroy(c.gameObject));
                    var prefab = Instantiate(CharacterPrefabs.GetRandomElement());
                    prefab.transform.parent = sit.transform;
                    prefab.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, null);
                }

            if (NiceC)
                foreach (ItemSitMapLocator sit in niceCSits)
                {
                    new List<CharacterControl>(sit.GetComponentsInChildren<CharacterControl>()).ForEach(c=>Destroy(c.gameObject));
                    var prefab = Instantiate(CharacterPrefabs.GetRandomElement());
                    prefab.transform.parent = sit.transform;
                    prefab.Sit(sit.transform.position, sit.transform.rotation.eulerAngles, null);
                }

            _dirty = newDirty;
        }
    }

    /// <summary>
    /// Recursively sets the active state of the given object and of every descendant, depth first.
    /// </summary>
    void SetActiveAllChildren(Transform transform, bool value)
    {
        transform.gameObject.SetActive(value);
        for (int i = 0; i < transform.childCount; i++)
        {
            SetActiveAllChildren(transform.GetChild(i), value);
        }
    }
}
