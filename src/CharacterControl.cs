/*
 * Moves, rotates, seats and animates one character through its NavMeshAgent, Animator and DOTween
 * tweens, and owns the speech balloon it instantiates in Awake. A walk starts by setting an agent
 * destination and firing a "Start"+state trigger. OnTargetReached holds the single pending move
 * callback, which Stop invokes. Sitting disables the agent and places the transform directly,
 * while Stand and SetPosition enable it again. IsMoving reads the agent's enabled and stopped
 * flags and gates Stop, RotateTo and LookAt. Animator actions are looked up by the enter parameter
 * of their state behaviours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DG.Tweening;
using FluxCore.DataGenerator;
using FluxCore;
using com.calnero.localization;
using UnityEngine;
using UnityEngine.AI;
using Zenject;
using SoundManager = com.calnero.sounds.SoundManager;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Rigidbody))]
public class CharacterControl : MonoBehaviour
{
    [Tooltip("Speed Based Tween Parameter.")]
    public float RotationSpeed = 270f;
    [Inject]

    SoundManager _soundManager;
    [SerializeField]
    GameObject SpeechBalloonPrefab;
    public SpeechBalloon SpeechBalloon { get; private set; }

    /// <summary>
    /// When false, OnValidate fills CharacterAnimateOnDialog from this object, and
    /// SetDialogAnimation relies on that reference.
    /// </summary>
    [SerializeField]
    bool Customer;
    [SerializeField] public Transform SitPoint;
    [SerializeField] public Transform HeadEndPoint;
    [SerializeField] public Transform NeckPoint;

    [SerializeField]
    Animator Animator;
    [SerializeField]
    NavMeshAgent Agent;
    [SerializeField]
    GameObject RendererRoot;
    [SerializeField]
    Rigidbody Rigidbody;

    [SerializeField]
    float AgentSpeed = 1.2f;

    Vector3 _target;

    [SerializeField]
    CharacterItemController CharacterItemController;

    [SerializeField]
    CharacterAnimateOnDialog CharacterAnimateOnDialog;

    public int CharacterPanelId;
    [HideInInspector] public string PrefabName;

    public bool LogEnabled = false;

    /// <summary>
    /// Holds only the latest callback, since each MoveToCustomAnimation call replaces it; Stop
    /// passes whether the agent has a path and its path status.
    /// </summary>
    public Action<bool, NavMeshPathStatus> OnTargetReached;

    /// <summary>
    /// The agent starts stopped, so the first MoveToCustomAnimation fires the start trigger; its
    /// speed is then scaled by the animator's WalkSpeed parameter.
    /// </summary>
    void Awake()
    {
        SpeechBalloon = Instantiate(SpeechBalloonPrefab, transform, false).GetComponentInChildren<SpeechBalloon>(true).Init(this);
        SpeechBalloon.name = name + " SpeechBalloon";
        Agent.isStopped = true;
        Agent.speed *= Animator.GetFloat("WalkSpeed");
    }

    /// <summary>
    /// Editor-time wiring: fills missing references from this object and its children, re-finds the
    /// head and neck bones every time, and resets the agent speed to AgentSpeed.
    /// </summary>
    void OnValidate()
    {
        if (Agent == null)
            Agent = GetComponent<NavMeshAgent>();

        if (Animator == null)
            Animator = GetComponent<Animator>();

        if (RendererRoot == null)
        {
            RendererRoot = GetComponentInChildren<Renderer>().transform.parent.gameObject;
        }

        if (SitPoint == null)
        {
            SitPoint = transform.Find("SitPoint");
        }

        if (Rigidbody == null)
        {
            Rigidbody = GetComponent<Rigidbody>();
        }

        if (CharacterItemController == null)
        {
            CharacterItemController = GetComponent<CharacterItemController>();
        }

        if (Customer == false)
            CharacterAnimateOnDialog = GetComponent<CharacterAnimateOnDialog>();

        HeadEndPoint = transform.FindDeepChild("HeadEnd_M");
        NeckPoint = transform.FindDeepChild("Neck_M");

        Agent.speed = AgentSpeed;
    }

    /// <summary>
    /// Disables the agent while the transform is placed so the position is set directly, then
    /// re-enables it and leaves it stopped; returns this so calls can be chained.
    /// </summary>
    public CharacterControl SetPosition(Vector3 position, Vector3? rotation = null)
    {
        Agent.enabled = false;
        transform.position = position;
        if (rotation != null)
        {
            transform.rotation = Quaternion.Euler(rotation.Value);
        }
        Agent.enabled = true;
        Agent.isStopped = true;
        return this;
    }

    /// <summary>
    /// Only rotates the transform and never translates it. Lerp clamps its factor to 0..1, so a
    /// local forward component of 0.5 turns at 270 degrees per second, and any backward input turns
    /// at the full 360.
    /// </summary>
    public void Move(Vector3 speed)
    {
        const float maxTurnSpeed = 360f;  // turn speed when the player is stationary (degrees/sec)
        const float minTurnSpeed = 180f;  // turn speed when the player is at max speed (degrees/sec)

        // Normalise and scale the input.
        if (speed.magnitude > 1)
            speed.Normalize();

        // Orient the speed relative to the character's transform.
        speed = transform.InverseTransformDirection(speed);

        // Project the speed onto the ground plane, so that forward speed enables the character
        // to move up ramps relative to the character, while it still remains on the ground.
        speed = Vector3.ProjectOnPlane(speed, Vector3.up);

        // Once the speed has been worked out, find the angle it forms with the character's
        // z axis, and turn this into the signed horizontal angle, which is in the +/- 180 range.
        float turnAngle = Mathf.Atan2(speed.x, speed.z);

        // The Z component of the speed encodes the forward speed.
        float forwardSpeed = speed.z;

        // Use the character's current forward speed to find the appropriate turn speed
        // that falls between the min and max values that were found above.
        float turnSpeed = Mathf.Lerp(maxTurnSpeed, minTurnSpeed, forwardSpeed);

        // Using this turn speed, get the turn amount for this frame, and turn the character.
        transform.Rotate(0f, turnAngle * turnSpeed * Time.deltaTime, 0f);
    }

    public void Hide()
    {
        SpeechBalloon.SetImageAlpha(0);
        RendererRoot.SetActive(false);
    }

    public void Show()
    {
        SpeechBalloon.SetImageAlpha(1);
        RendererRoot.SetActive(true);
    }

    public void SetTarget(Vector3 target)
    {
        _target = target;
        Agent.SetDestination(_target);
    }

    public void MoveTo(Vector3 target, Action<bool, NavMeshPathStatus> callback = null)
    {
        MoveToCustomAnimation(target, "Walk", Animator.GetFloat("WalkSpeed"), callback);
    }

    public void MoveTo(Transform target, Action<bool, NavMeshPathStatus> callback = null)
    {
        MoveToCustomAnimation(target.position, "Walk", Animator.GetFloat("WalkSpeed"), callback);
    }

    public void MoveToCustomAnimation(Transform target, string stateName, float speed, Action<bool, NavMeshPathStatus> callback = null)
    {
        MoveToCustomAnimation(target.position, stateName, speed, callback);
    }

    /// <summary>
    /// Animator parameter names are built from stateName, so "Walk" uses the float "WalkSpeed" and
    /// the trigger "StartWalk". Speed and animation change only when the agent is stopped, so
    /// redirecting a moving character keeps its current gait. Otherwise a speed of 1.5 gives an
    /// agent speed of 1.2 × 1.5 = 1.8.
    /// </summary>
    public void MoveToCustomAnimation(Vector3 target, string stateName, float speed, Action<bool, NavMeshPathStatus> callback = null)
    {
        SetTarget(target);
        OnTargetReached = callback;

        Log($"MoveTo {gameObject.name} {_target.ToString()}");

        if (Agent.isStopped)
        {
            Animator.SetFloat(stateName + "Speed", speed);
            Agent.speed = AgentSpeed * speed;
            Animator.SetTrigger("Start" + stateName);
        }
    }

    /// <summary>
    /// Does nothing unless the character is moving; otherwise it stops the walk, halts the agent
    /// and reports the path state to the pending callback.
    /// </summary>
    public void Stop()
    {
        if (IsMoving)
        {
            Animator.SetTrigger("StopWalk");
            Agent.isStopped = true;
            OnTargetReached?.Invoke(Agent.hasPath, Agent.pathStatus);
        }
    }

    public void Wave(Action finishCallback = null)
    {
        RotateTo(new Vector3(0, 90f, 0f), () => PlayAction("Wave", null, finishCallback));
    }

    /// <summary>
    /// Finds the state behaviour whose enter parameter equals stateName, hands it the finish
    /// callback and, for loopable states, the optional duration, then fires its trigger. When no
    /// behaviour matches, nothing plays and finishCallback is never called.
    /// </summary>
    public void PlayAction(string stateName, float? duration = null, Action finishCallback = null)
    {
        var behaviours = new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());
        var bridge = behaviours.Find((b) => { return b.EnterParameter == stateName; });

        if (bridge)
        {
            bridge.FinishCallback = finishCallback;

            if (bridge is LoopableAnimationStateBehaviour loopableAnimation)
            {
                if (duration != null)
                    loopableAnimation.SetDuration((float)duration);
            }

            Animator.SetTrigger(bridge.EnterParameter);
        }
    }

    /// <summary>
    /// Only loopable behaviours are searched, and an unmatched name is ignored.
    /// </summary>
    public void StopLoopAction(string stateName)
    {
        var behaviours = new List<LoopableAnimationStateBehaviour>(Animator.GetBehaviours<LoopableAnimationStateBehaviour>());
        var bridge = behaviours.Find((b) => { return b.EnterParameter == stateName; });

        if (bridge)
        {
            bridge.Exit();
        }
    }

    public void StopAction()
    {
        // No Stop trigger is sent when layer 0 is already in Idle.
        if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            Animator.SetTrigger("Stop");
        }
    }

    public List<GenericAnimationStateBehaviour> GetAnimations()
    {
        return new List<GenericAnimationStateBehaviour>(Animator.GetBehaviours<GenericAnimationStateBehaviour>());
    }

    public void ResetAnimator()
    {
        CharacterItemController.HideAll();
        if (Animator.isInitialized)
            Animator.Rebind();
    }

    /// <summary>
    /// A null or empty name returns the dialog component to its default speech-balloon mode.
    /// </summary>
    public void SetDialogAnimation(string animationName)
    {
        if (!string.IsNullOrEmpty(animationName))
        {
            CharacterAnimateOnDialog.SetCustomLoopMode(animationName);
        }
        else
        {
            CharacterAnimateOnDialog.SetDefaultMode();
        }
    }

    public void Sit(Vector3 position, Vector3 rotation, Action callback = null)
    {
        StartCoroutine(DoSit(position, rotation, callback));
    }

    /// <summary>
    /// After a WaitForFrame(1) yield, the agent is turned off so the transform can be set directly.
    /// The root is then offset so that SitPoint, not the root, lands on position: a SitPoint local
    /// offset of y 0.5 and z 0.1 moves the root 0.5 down and 0.1 back along the seat's rotated
    /// axes.
    /// </summary>
    public IEnumerator DoSit(Vector3 position, Vector3 rotation, Action callback = null)
    {
        yield return new WaitForFrame(1);

        Agent.enabled = false;

        transform.position = position;
        transform.rotation = Quaternion.Euler(rotation);

        transform.position -= transform.up * SitPoint.localPosition.y;
        transform.position -= transform.forward * SitPoint.localPosition.z;

        Animator.Play("Sit");

        callback?.Invoke();
    }

    /// <summary>
    /// Applies the same SitPoint-based placement as DoSit, without the wait, the agent change or
    /// the Sit animation.
    /// </summary>
    public void ChangeSeat(Vector3 position, Vector3 rotation)
    {
        transform.position = position;
        transform.rotation = Quaternion.Euler(rotation);

        transform.position -= transform.up * SitPoint.localPosition.y;
        transform.position -= transform.forward * SitPoint.localPosition.z;
    }

    /// <summary>
    /// Clears StopWalk and plays Idle directly, leaving the agent enabled but stopped.
    /// </summary>
    public void Stand(Vector3 standPosition)
    {
        transform.position = standPosition;
        Agent.enabled = true;
        Agent.isStopped = true;

        Animator.SetBool("StopWalk", false);
        Animator.Play("Idle");
    }

    /// <summary>
    /// Ignored while moving, in which case callback never runs; the speed-based tween treats
    /// RotationSpeed as degrees per second, so a 90-degree turn at 270 takes a third of a second.
    /// </summary>
    public void RotateTo(Vector3 angle, Action callback = null)
    {
        if (IsMoving)
        {
            return;
        }

        var tween = transform.DORotate(angle, RotationSpeed);
        tween.SetSpeedBased();
        tween.OnComplete(() => { callback?.Invoke(); });
    }

    public void LookAt(Vector3 target, Action callback = null)
    {
        if (IsMoving)
        {
            return;
        }

        // Flattening the target to the character's own height keeps the turn to yaw only.
        target.y = transform.position.y;
        var tween = transform.DOLookAt(target, RotationSpeed);
        tween.SetSpeedBased();
        tween.OnComplete(() => { callback?.Invoke(); });
    }

    public bool IsMoving
    {
        get
        {
            return Agent.enabled && !Agent.isStopped;
        }
    }

    /// <summary>
    /// Characters whose renderer root is inactive play no sound.
    /// </summary>
    public void PlaySound(string name)
    {
        if (RendererRoot.gameObject.activeInHierarchy)
        {
            _soundManager.PlaySound(name);
        }
    }

    public void JumpToAnimation(string animationName)
    {
        Animator.Play(animationName);
    }

    public void ShowSpeechBubbleGroup(SpeechBubble speechBubble, Action onComplete = null)
    {
        StartCoroutine(ShowSpeechBubbleGroupRoutine(speechBubble, onComplete));
    }

    /// <summary>
    /// For each entry, the player and pet names are fetched again and substituted into the
    /// localized text. The balloon then shows for the entry's duration, and the routine waits that
    /// long before the next entry; onComplete runs after the last one.
    /// </summary>
    private IEnumerator ShowSpeechBubbleGroupRoutine(SpeechBubble speechBubble, Action onComplete = null)
    {
        foreach (var sp in speechBubble.SpeechBubbleData)
        {
            FluxCommonData fluxCommonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");

            var msg = LocalizationManager.Instance.GetLocalizedString(
                sp.Text, new string[] { "PlayerName", fluxCommonData.Name, "PetName", fluxCommonData.PetName });

            SpeechBalloon.Show(msg, sp.Duration);
            yield return new WaitForSeconds(sp.Duration);
        }

        onComplete?.Invoke();
    }

    #region Debug

    [Conditional("UNITY_EDITOR")]
    void Log(string str)
    {
        if (LogEnabled) UnityEngine.Debug.Log(name + " " + str + "CharacterControl");
    }

    [Conditional("UNITY_EDITOR")]
    void LogError(string str)
    {
        UnityEngine.Debug.LogError(name + " " + str + " CharacterControl");
    }

    #endregion

    #region EditorActions

    [ContextMenu("MoveTo")]
    public void ContexMoveTo()
    {
    }

    [ContextMenu("LookTo")]
    public void ContexLookTo()
    {
    }

    /// <summary>
    /// Lets the rotate-then-wave sequence be tried from the inspector's context menu.
    /// </summary>
    [ContextMenu("Wave")]
    public void ContexWave()
    {
        Wave(null);
    }

    #endregion
}
