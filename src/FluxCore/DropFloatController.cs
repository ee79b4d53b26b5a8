/*
 * Flies a UI object along a curved path from one point to another. Endpoints are either transforms
 * or terminal types resolved through the static Terminals map that DropFloatTerminal components
 * fill. The sprite overloads first spawn an Image from a prefab loaded once from Resources. Every
 * overload ends in the transform-to-transform Play, which reparents the object under the start
 * point's canvas, tweens it with DOTween and hands it to the callback when done.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.UI;

namespace FluxCore
{
    public class DropFloatController
    {
        private const float DEFAULT_DURATION = .5f;
        private static Image _CachedImage;
        /// <summary>
        /// Looking up a type with no registered terminal throws KeyNotFoundException, so the
        /// matching terminal must already have run its Start.
        /// </summary>
        public static Dictionary<DropFloatTerminalType,DropFloatTerminal > Terminals = new Dictionary<DropFloatTerminalType, DropFloatTerminal>();
        public static void Play(Transform _startPoint,Transform _endPoint,GameObject _object,float duration = DEFAULT_DURATION,Action<GameObject> _callback = null)
        {
            _object.transform.position = _startPoint.position;

            // The curve's middle point is pulled toward the start in x and toward the end in y:
            // from (0,0) to (4,8) the midpoint (2,4) becomes (1,6).
            var _x = (_startPoint.position + _endPoint.position) / 2;
            _x.x = (_x.x + _startPoint.position.x) / 2;
            _x.y = (_x.y + _endPoint.position.y) / 2;
            
            // Reparenting keeps the world position set above; the object stays alive after the
            // tween, so the callback is responsible for any cleanup.
            _object.transform.parent = _startPoint.gameObject.GetComponentInParent<Canvas>().transform;
            _object.transform.DOPath(new Vector3[]
            {
                _startPoint.position,
                _x,
                _endPoint.position
            }, duration, PathType.CatmullRom, PathMode.Full3D, 10, null).OnComplete(()=>
            {
                _callback?.Invoke(_object);
            });
        }
        
        public static void Play(Transform _startPoint,DropFloatTerminalType _endPoint,GameObject _object,float duration = DEFAULT_DURATION,Action<GameObject> _callback = null)
        {
            Play(_startPoint,Terminals[_endPoint].transform,_object,duration, _callback);
        }
        
        public static void Play(Transform _startPoint,DropFloatTerminalType _endPoint,Sprite _sprite,float duration = DEFAULT_DURATION,Action<GameObject> _callback = null)
        {
            Play(_startPoint,_endPoint, GetDefaultObject(_sprite,_startPoint), duration, _callback);
        }

        public static void Play(DropFloatTerminalType _startPoint, Transform _endPoint, GameObject _object, float duration = DEFAULT_DURATION,Action<GameObject> _callback = null)
        {
            Play(Terminals[_startPoint].transform,_endPoint, _object, duration, _callback);
        }

        public static void Play(DropFloatTerminalType _startPoint, Transform _endPoint, Sprite _sprite, float duration = DEFAULT_DURATION,Action<GameObject> _callback = null)
        {
            Play(_startPoint,_endPoint, GetDefaultObject(_sprite,Terminals[_startPoint].transform), duration, _callback);
        }

        public static GameObject GetDefaultObject(Sprite _sprite,DropFloatTerminalType _startPoint)
        {
            return GetDefaultObject(_sprite, Terminals[_startPoint].transform);
        }

        private static GameObject GetDefaultObject(Sprite _sprite,Transform _startPoint)
        {
            if (_CachedImage == null)
            {
                _CachedImage = Resources.Load<Image>("FloatSprite");
            }
            var _dropObject = GameObject.Instantiate(_CachedImage, _startPoint);
            _dropObject.sprite  = _sprite;

            return _dropObject.gameObject;
        }
    }
}
