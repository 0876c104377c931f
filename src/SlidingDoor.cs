/*
 * Moves a door between ClosedPosition and OpenPosition as a small state machine: Use starts
 * opening only from Closed, Update lerps the position over one second, and an opened door
 * schedules its own closing after AutoClosingDelay unless LeaveOpen is set. Use is refused with
 * the locked sound when IsLocked is set or the user stands on the wrong side.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;

class SlidingDoor : MonoBehaviour, IPlayerUsable {

    public enum DoorState {
        Open,
        Closed,
        Opening,
        Closing
    }

    public enum DoorSide
    {
        Both,
        Front,
        Back
    }

    public Transform OpenPosition;
    public Transform ClosedPosition;
    public AudioClip OpeningAudioClip;
    public AudioClip ClosingAudioClip;
    public AudioClip LockedAudioClip;

    public bool IsLocked;
    public bool LeaveOpen;
    public DoorState State = DoorState.Closed;
    public DoorSide OpenableFromSide;
    public float AutoClosingDelay = 4f;
    public float OpeningSoundPitch = 1.2f;
    public float ClosingSoundPitch = 1.7f;

    float currentTransitionTime;
    AudioSource audioSource;

    public void Start()
    {
        // Every sound here plays through this one source, so a new clip cuts off the previous one.
        audioSource = GetComponentInChildren<AudioSource>();
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();

        SetInitialPosition();
    }

    public void Update() {
        UpdateTransition();
    }

    public void Use(GameObject user) {
        if (CheckIfLocked(user))
            return;

        // The lock check runs first, so a locked door plays its sound in any state; otherwise
        // Open, Opening and Closing doors ignore Use.
        if (State == DoorState.Closed) {
            State = DoorState.Opening;
            if (OpeningAudioClip != null)
            {
                audioSource.clip = OpeningAudioClip;
                audioSource.pitch = OpeningSoundPitch;
                audioSource.Play();
            }
        } else {
            return;
        }

        currentTransitionTime = 0f;
    }

    void SetState(DoorState value) {
        if (State == value)
            return;

        State = value;
    }

    bool CheckIfLocked(GameObject user) {
        bool isLocked = IsLocked;
        if (!isLocked && OpenableFromSide != DoorSide.Both)
        {
            // For a one-sided door, the user's side must equal OpenableFromSide.
            isLocked = GetDoorSide(user.transform.position) != OpenableFromSide;
        }

        if (isLocked)
        {
            audioSource.clip = LockedAudioClip;
            audioSource.pitch = 1;
            audioSource.Play();

            return true;
        }

        return false;
    }

    DoorSide GetDoorSide(Vector3 position)
    {
        // For right (1,0,0) and a user at (0,0,1) from the door, the cross is (0,-1,0), so y < 0
        // reads as Front; a zero y counts as Back.
        float side = Vector3.Cross(transform.right, (position - transform.position).normalized).y;
        return side < 0 ? DoorSide.Front : DoorSide.Back;
    }

    void SetInitialPosition() {
        if (State == DoorState.Open) {
            transform.position = OpenPosition.position;
        } else if (State == DoorState.Closed) {
            transform.position = ClosedPosition.position;
        } else {
            // The inspector state must be Open or Closed; Opening or Closing throws at Start.
            throw new Exception();
        }
    }

    void SetPosition(Vector3 source, Vector3 target, float t) {
        transform.position = Vector3.Lerp(source, target, t);
    }

    void UpdateTransition() {
        Vector3 source;
        Vector3 target;
        DoorState nextState;

        if (State == DoorState.Closing) {
            source = OpenPosition.position;
            target = ClosedPosition.position;
            nextState = DoorState.Closed;
        } else if (State == DoorState.Opening) {
            source = ClosedPosition.position;
            target = OpenPosition.position;
            nextState = DoorState.Open;
        } else {
            return;
        }

        // Elapsed seconds serve directly as the lerp factor, which Lerp clamps at 1, so each move
        // lasts one second whatever the distance.
        currentTransitionTime += Time.deltaTime;

        SetPosition(
            source,
            target,
            currentTransitionTime
            );

        if (currentTransitionTime >= 1f) {

            SetState(nextState);

            currentTransitionTime = 0f;

            if (State == DoorState.Open && !LeaveOpen) {
                Invoke("StartAutoClosing", AutoClosingDelay);
            }
        }
    }

    void StartAutoClosing() {
        // A pending auto-close may fire after CloseInstantly has already shut the door; this check
        // skips it then.
        if (State != DoorState.Open)
            return;

        SetState(DoorState.Closing);
        if (ClosingAudioClip != null)
        {
            audioSource.clip = ClosingAudioClip;
            audioSource.pitch = ClosingSoundPitch;
            audioSource.Play();
        }
    }

    public void CloseInstantly()
    {
        // Snaps to ClosedPosition from any state and clears the timer.
        SetPosition(OpenPosition.position, ClosedPosition.position, 1f);
        SetState(DoorState.Closed);

        currentTransitionTime = 0f;
    }
}
