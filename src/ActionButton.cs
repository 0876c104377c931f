/*
 * Handles a button that can only be pressed once until it is released. Use plays the press sound
 * on this object's AudioSource and a second clip through AudioHelper, tints ShinyButtonPart, and
 * calls every IButtonActionListener on the same GameObject. Start must run before Use, because it
 * fetches the source and the listeners.
 */
using UnityEngine;
using UnityEngine.Audio;

class ActionButton : MonoBehaviour, IPlayerUsable {
    public bool AutoRelease;

    public AudioClip PressingAudioClip;

    public AudioClip OpeningDoorAudioClip;


    public GameObject ShinyButtonPart;

    public Color PressedColor = Color.red;
    public Color ReleasedColor = Color.green;

    public AudioMixerGroup LoudVoiceOverMixerGroup;

    AudioSource audioSource;

    IButtonActionListener[] listeners;

    bool Pressed = false;

    // Use this for initialization
    public void Start() {
        audioSource = GetComponent<AudioSource>();
        listeners = GetComponents<IButtonActionListener>();
        SetShineColor(ReleasedColor);
    }
    
    // Update is called once per frame
    public void Update () {
    }

    public void Use(GameObject user) {
        // Further uses are ignored while the button is pressed. Without AutoRelease nothing here
        // clears the flag, so the listeners fire only once.
        if (Pressed)
            return;

        Pressed = true;

        audioSource.clip = PressingAudioClip;
        audioSource.Play();

        AudioHelper.PlayClip(OpeningDoorAudioClip, 1, LoudVoiceOverMixerGroup);

        SetShineColor(PressedColor);

        foreach(IButtonActionListener listener in listeners) {
            listener.OnAction();
        }

        if (AutoRelease) {
            // Invoke finds the method by its name string, so renaming DoAutoRelease stops the
            // release.
            Invoke("DoAutoRelease", 0.5f);
        }
    }
    
    void DoAutoRelease() {
        Pressed = false;
        SetShineColor(ReleasedColor);
    }

    void SetShineColor(Color color) {
        ShinyButtonPart.GetComponent<Renderer>().material.color = color;
    }


}
