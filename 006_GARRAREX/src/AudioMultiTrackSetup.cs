/*
 * Inspector fields that AudioMultiTrackMusic.SetUpMultiMusic copies one by one to build its start,
 * loop and end sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioMultiTrackSetup : MonoBehaviour
{
	public string m_id;
    public uint m_bpm; // 0 if rubato
    public uint m_timeSignatureNumerator;
    public uint m_timeSignitureDenominator;
    public List<AudioClip> m_startClips;
    public List<AudioClip> m_loopClips;
    public List<AudioClip> m_endClips;
    public List<int> m_lockedTracks;
}
