/*
 * Creates, stacks and destroys popups from prefabs looked up by name, keeping the newest one as
 * CurrentPopup with a shared background blocker just beneath it. Popups are shown at once with
 * Show, or queued; the queue shows one entry only when no popup is active and no queue lock is
 * held, and is re-checked after each hide finishes and when the last lock is removed. Instances
 * are renamed to their data name, and every by-type lookup compares that name with the type's
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using FluxCore;
using UnityEngine.EventSystems;

public class PopupManager : MonoBehaviour
{
    [Inject]
    private PopupPrefabsCollection _popupPrefabs;

    public BasePopup CurrentPopup { get; private set; }

    public const string DefaultCanvasName = "MainCanvas";
    private const string DefaultContainerName = "PopupContainer";
    private Transform _defaultCanvas;
    private Transform _defaultPopupContainer;

    private BackgroundBlocker _blocker;

    /// <summary>
    /// Popups in show order; the last entry becomes CurrentPopup when a higher one finishes
    /// closing.
    /// </summary>
    private List<BasePopup> _activePopups = new List<BasePopup>();
    private Queue<PopupData> _popupQueue = new Queue<PopupData>();
    /// <summary>
    /// Each AddQueueLock adds one entry, so a key added twice must be removed twice before the
    /// queue moves.
    /// </summary>
    private List<string> _queueLockList = new List<string>();

    public Transform DefaultCanvas
    {
        get
        {
            if(_defaultCanvas == null)
            {
                _defaultCanvas = GameObject.Find(DefaultCanvasName).transform;
            }

            return _defaultCanvas;
        }
    }

    public Transform DefaultContainer
    {
        get
        {
            if(_defaultPopupContainer == null)
            {
                _defaultPopupContainer = DefaultCanvas.Find(DefaultContainerName).transform;
            }

            return _defaultPopupContainer;
        }
    }

    protected void Start()
    {
        UpdatePopupCanvas();
    }
    
    /// <summary>
    /// Passing true drops the cached canvas and container so the next access finds them again by
    /// name.
    /// </summary>
    public void UpdatePopupCanvas(bool isForce = false)
    {  
        if(isForce)
        {
            _defaultCanvas = null;
            _defaultPopupContainer = null;
        }

        if(DefaultCanvas == null)
        {
            Debug.LogError("Cannot find popup canvas");
        }

        if(DefaultContainer == null)
        {
            Debug.LogError("Cannot find popup container");
        }
    }

    public void Queue<T>(Transform parent = null, Action callback = null, params object[] quickParams) where T : BasePopup
    {
        this._popupQueue.Enqueue(new PopupData(typeof(T).Name, callback, parent, quickParams.ToList()));
        this.ProcessQueue();
    }

    public void Queue<T>(PopupData popupData) where T : BasePopup
    {
        this._popupQueue.Enqueue(popupData);
        this.ProcessQueue();
    }

    public T Show<T>() where T : BasePopup
    {
        return this.Show(new PopupData(typeof(T).Name)) as T;
    }

    public T Show<T>(Transform parent = null, Action callback = null, params object[] quickParams) where T : BasePopup
    {
        return this.Show(new PopupData(typeof(T).Name, callback, parent, quickParams.ToList())) as T;
    }

    public T Show<T>(PopupData popupData) where T : BasePopup
    {
        return this.Show(popupData) as T;
    }

    public void ProcessQueue()
    {
        // A queue lock delays showing until the last lock is removed and this runs again.
        if (this._queueLockList.Count == 0 && this._activePopups.Count == 0 && this._popupQueue.Count > 0)
        {
            PopupData nextPopup = this._popupQueue.Dequeue();
            this.Show(nextPopup);
        }
    }

    public void AddQueueLock(string key)
    {
        this._queueLockList.Add(key);
    }

    /// <summary>
    /// Remove requested queue lock key. 
    /// </summary>
    /// <param name="key"></param>
    public void RemoveQueueLock(string key)
    {
        if (this._queueLockList.Remove(key) && this._queueLockList.Count == 0)
        {
            this.ProcessQueue();
        }
    }

    public bool IsInQueue<T>()
    {
        var name = typeof(T).Name;
        return this._popupQueue.Any(popupData => popupData.Name == name);
    }

    public bool IsOpen<T>()
    {
        var name = typeof(T).Name;
        // Compares the instance's object name, while IsInQueue compares PopupData.Name; both equal
        // the type name only when the popup data used it.
        return this._activePopups.Any(popup => popup.name == name);
    }

    public bool IsAnyPopupOpen()
    {
        return this.CurrentPopup != null;
    }

    public T GetActivePopup<T>() where T: BasePopup
    {
        var name = typeof(T).Name;
        return this._activePopups.Find(popup => popup.name == name) as T;
    }

    /// <summary>
    /// A second Show for a name already in the active list logs an error and returns the existing
    /// instance instead of creating another.
    /// </summary>
    private BasePopup Show(PopupData parameters)
    {
        var isThisPopupOpen = _activePopups.Find(bp => bp.name == parameters.Name);
        if (!isThisPopupOpen)
        {
            if(parameters.Parent == null)
            {
                // Written back into the PopupData, so the default container stays recorded there.
                parameters.Parent = DefaultContainer;
            }

            BasePopup popup = Instantiate(_popupPrefabs.GetPopupPrefab(parameters.Name), parameters.Parent, false);
            popup.PopupManager = this;
            popup.Data = parameters;
            // Renaming the clone to the data name is what lets IsOpen, GetActivePopup and Hide<T>
            // find it.
            popup.name = parameters.Name;

            this._activePopups.Add(popup);

            this.CurrentPopup = popup;
            popup.PlayShowAnimation(null);

            this.SetBlocker();

            return popup;
        }

        Debug.LogError("Popup already open.");
        return _activePopups.Find(bp => bp.name == parameters.Name);
    }

    public void HideActivePopup()
    {
        if(!IsAnyPopupOpen())
        {
            return;
        }

        this.Hide(this.CurrentPopup);
    }

    public void Hide<T>() where T: BasePopup
    {
        string popupName = typeof(T).Name;

        var isThisPopupOpen = _activePopups.Find(bp => bp.name == popupName);
        this.Hide(isThisPopupOpen);
    }

    public void Hide(BasePopup popup)
    {
        if (popup)
        {
            // The popup leaves the active list before its hide animation, so IsOpen is already
            // false and a Show of the same name during the animation creates a new instance.
            popup.OnClose();
            this._activePopups.Remove(popup);

            // Only after the animation completes is the object destroyed, CurrentPopup moved to
            // the topmost remaining popup with the blocker re-placed, or the blocker destroyed
            // when none remain, and the queue checked again.
            popup.PlayHideAnimation(() => {
                popup.gameObject.transform.SetParent(null);
                Destroy(popup.gameObject);
                if (_activePopups.Count > 0)
                {
                    this.CurrentPopup = this._activePopups[this._activePopups.Count - 1];
                    this.SetBlocker();
                } else {
                    if (_blocker != null)
                    {
                        Destroy(_blocker.gameObject);
                        _blocker = null;
                    }
                }
                this.ProcessQueue();
            });
        }
        else
        {
            Debug.LogError("Popup is not visible.");
        }
    }

    private void SetBlocker()
    {
        if(_blocker == null)
        {
            // The blocker is created once, under the parent of the popup current at that moment,
            // and reused until the last popup closes.
            _blocker = Instantiate(_popupPrefabs.GetBackgroundBlockerPrefab(), CurrentPopup.transform.parent);
        }

        this._blocker.Init(this);
        // childCount - 2 puts it second to last, just beneath the newest popup when that popup is
        // the last child; e.g. with 4 children it moves to index 2.
        _blocker.transform.SetSiblingIndex(CurrentPopup.transform.parent.childCount - 2);
    }

    public void OnPointerDownToBlocker(PointerEventData eventData)
    {
        // Clicks on the blocker go to the topmost popup's OnOutsideClick.
        this.CurrentPopup.OnOutsideClick();
    }

    /// <summary>
    /// Both blocker toggles need a blocker to exist, so at least one popup must be open.
    /// </summary>
    public void SetBlockerVisible()
    {
        this._blocker.SetVisible();
    }

    public void SetBlockerInvisible()
    {
        this._blocker.SetInvisible();
    }
}
