/*
 * Wraps a typed payload with a content type and item id, and gives JSON deserializers a
 * parameterless constructor.
 */
using Match3;
using UnityEngine;

public class ContentApiData<T2>
{
    public string type;
    public string itemId;
    public T2 data;

    public ContentApiData()
    {
        
    }
    public ContentApiData(string type,string itemId,T2 data)
    {
        this.type = type;
        this.itemId = itemId;
        this.data = data;
    }
}
