using UnityEngine;

/// <summary>
/// A slot's theme sounds; SoundManager falls back to its default clips where one is null.
/// </summary>
public class GameResourcesPack : MonoBehaviour
{
    public AudioClip backgroundNormal;
    public AudioClip backgroundFreeSpins;
    public AudioClip reelRotation;
    public AudioClip reelAnticipation;
    public AudioClip reelSingleStop;
    public AudioClip win;
    public AudioClip bigWin;
    public AudioClip megaWin;
    public AudioClip doubleWin;
    public AudioClip doubleLoose;
    public AudioClip buttonDefault;
    public AudioClip buttonBet;
    public AudioClip buttonLine;
    public AudioClip buttonSpin;
    public AudioClip buttonStop;
    public AudioClip windowOpen;
    public AudioClip windowClose;
}
