/*
 * Holds an injected Zenject factory whose Create hands a given GameObject to the DI container's
 * InjectGameObject.
 */
using Assets.Zenject.Source.Core;
using UnityEngine;
using Zenject;
using com.dravinex.core.Extension;

public class GameObjectInjector : MonoBehaviour {
    [Inject] private Factory factory;

    public class Factory : Zenject.Factory<GameObject> {
        [Inject] DiContainer container;
        public void Create(GameObject go)
        {
            container.InjectGameObject(go);
        }
    }
}
