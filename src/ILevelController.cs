/*
 * Level-wide contract covering death reports with tag, name, pose, score and an optional hit
 * origin, plus checkpoints, initial spawning, player item flags, score, a remains queue and audio.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

interface ILevelController
{
    /// <summary>
    /// The hit maker position is nullable, so a death can be reported without any known hit origin.
    /// </summary>
    void OnDead(string tag, string name, Vector3 position, Quaternion rotation, Vector3? hitMakerPosition, int score);
    void SetLastCheckpoint(SpawnPoint cp);
    void DoInitialSpawn();

    bool PlayerHasDouche { get; set; }

    void SetPlayerInstruction(string text);

    AudioSource MusicAudioSource { get; }

    int PlayerScore { get; set; }
    Queue<GameObject> RemainsQueue { get; }

    void PlayLoudVoiceOver(AudioClip clip);

    bool PlayerHasExpander { get; set; }
    bool Exiting { get; set; }
    bool AlreadyHoveredUsable { get; set; }
}
