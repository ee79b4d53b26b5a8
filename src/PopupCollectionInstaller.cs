/*
 * Zenject installer asset that binds the serialized PopupPrefabsCollection, which PopupManager
 * receives through its injected field.
 */
using UnityEngine;
using Zenject;

public class PopupCollectionInstaller : ScriptableObjectInstaller<PopupCollectionInstaller>
{
    [SerializeField]
    private PopupPrefabsCollection PopupCollection;

    public override void InstallBindings()
    {
        Container.BindInstance<PopupPrefabsCollection>(PopupCollection);
    }

    private void OnValidate()
    {
    }
}
