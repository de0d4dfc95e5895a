/*
 * Central audio player kept as a singleton. SetAudio records the sound and music switches in
 * static flags and tells any subscribed listeners. Button clicks, background music and the
 * player's wing loop each get a dedicated AudioSource. Every other effect goes through
 * getAudioSource, which reuses an idle source from lsSound or adds a new one, so overlapping
 * effects each play on their own source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

public class SoundManager : BaseSingleton<SoundManager>
{
    public const string SOUND = "sound", MUSIC = "music";
    public static UnityAction<bool> actionSound;
    public static UnityAction<bool> actionMusic;
    public static bool stateSound, stateMusic;

    public AudioClip audioClickButton;

    public AudioClip audioHome;

    public AudioClip audioSelectLevel;

    public AudioClip[] audioGamePlays;

    internal AudioSource ClickButton, SoundBG, SoundPlayer;
    [Header("Player")]    
    public AudioClip playerWing;
    public AudioClip bullet1, bullet2, bullet3, playerDie, bulletBonus1, bulletBonus2;

    public AudioClip e4, e6, e8, e12, e13, ene;
    /// <summary>
    /// Pool of effect sources filled by getAudioSource; within this class, sources are only added
    /// and never removed.
    /// </summary>
    public List<AudioSource> lsSound = new List<AudioSource>();
    [Header("Coins:")]
    public AudioClip coin1;
    public AudioClip coin2;
    public AudioClip clipGameOver, clipComplete, effOnHit, ice_block3, clipUpgrade,clipItem;
    [Header("Boss")]
    public AudioClip clipWarningBoss,clipShield,clipCreateShield,clipBossFire,clipBossDie;
    [Header("Bullet Special")]
    public AudioClip clipBulletSpecial1_1, clipBulletSpecial1_2;
    public AudioClip clipBulletSpecial2_1, clipBulletSpecial2_2;
    public AudioClip clipBulletSpecial3_1, clipBulletSpecial3_2;

    public void SetAudio(string name,bool value)
    {
        if (name == SOUND)
        {
            // Listeners run before the static flag changes, so a listener that reads stateSound
            // sees the previous value; names other than SOUND and MUSIC do nothing.
            if(actionSound!=null)
            actionSound(value);
            stateSound = value;
        }
        else if (name == MUSIC)
        {
            if (actionMusic != null)
                actionMusic(value);
            stateMusic = value;
        }
    }

    public override void Awake()
    {
        base.Awake();
        // The click source is created at startup, while the background and player sources are
        // added by PlayAudioBG and PlayAudioPlayer on first use.
        ClickButton = gameObject.AddAudio(false, true);
        // Deferred LINQ query: it is re-evaluated on every enumeration, so it always reflects the
        // current contents of lsSound and whether each source is playing.
        freeSources = lsSound.Where(x => !x.isPlaying);
    }

    public void PlayAudioButton()
    {
        ClickButton.PlayAudio(audioClickButton, 1);
    }

    public void PlayAudioBG(StateScene state)
    {

        // Unity's object check treats a missing or destroyed source alike, so either is replaced;
        // later calls play each scene's music on this same source.
        if (!SoundBG)
        {
            SoundBG = gameObject.AddAudio(true, false);
        }
        switch (state)
        {
            case StateScene.HOME:
                SoundBG.PlayAudio(audioHome, 0.5f);
                break;
            case StateScene.SELECTLEVEL:
                SoundBG.PlayAudio(audioSelectLevel, 0.5f);
                break;
            case StateScene.GAMEPLAY:                
                    // With int bounds, Random.Range excludes the upper bound, so any index from 0
                    // to Length - 1 can be chosen; gameplay music uses 0.2 as the second argument
                    // instead of 0.5.
                    SoundBG.PlayAudio(audioGamePlays[Random.Range(0, audioGamePlays.Length)], 0.2f);
                break;
            // Any other state leaves the background source as it is.
            default:
                break;
        }
    }

    public void PlayAudioPlayer()
    {
        if (!SoundPlayer)
        {
            SoundPlayer= gameObject.AddAudio(false, true);
        }
        // loop is set on every call, so the wing sound repeats until something stops this source.
        SoundPlayer.loop = true;
        SoundPlayer.PlayAudio(playerWing, 0.4f);
    }
    public void PlayerShooter1()
    {
        getAudioSource().PlayAudio(bullet1, 1);
    }
    public void PlayerShooter3()
    {
        getAudioSource().PlayAudio(bullet3, 1);
    }
    public void PlayerBullet1Bonus()
    {
        getAudioSource().PlayAudio(bulletBonus1, 1);
    }
    public void PlayerBullet2Bonus()
    {
        getAudioSource().PlayAudio(bulletBonus2, 1);
    }
    public void PlayerDie()
    {
        getAudioSource().PlayAudio(playerDie, 1);
    }

    IEnumerable<AudioSource> freeSources;
    /// <summary>
    /// Returns the first pooled source that is not playing, otherwise adds a new source and appends
    /// it to lsSound. A source is free again once its clip has played, so the pool grows only to
    /// the number of sounds playing at once.
    /// </summary>
    public AudioSource getAudioSource()
    {        
            AudioSource s = null;
            try
            {
                // Enumerating freeSources fails if lsSound holds a destroyed source; the catch then
                // falls through to creating a new one.
                s = freeSources.FirstOrDefault();
            }
            catch
            {

            }
            // Unity's bool conversion counts both null and a destroyed source as missing, so
            // either case adds a fresh source.
            if (!s)
            {
                s = gameObject.AddAudio(false, true);
                lsSound.Add(s);
            }
            return s;        
    }

    public void PlaySoundEnemyDie(TypeEnemy type)
    {
        // ene is the fallback clip for enemy types without their own sound, as the default case
        // also sets.
        var clip = ene;
        switch (type)
        {
            case TypeEnemy.enemy4:
                clip = e4;
                break;
            case TypeEnemy.enemy6:
                clip = e6;
                break;
            case TypeEnemy.enemy8:
                clip = e8;
                break;
            case TypeEnemy.enemy12:
                clip = e12;
                break;
            case TypeEnemy.enemy13:
                clip = e13;
                break;
            default:
                clip = ene;
                break;
        }
        getAudioSource().PlayAudio(clip,1);
    } 
    public void PlaySoundCoin1()
    {
        getAudioSource().PlayAudio(coin1,1);
    }

    public void PlaySoundCoin2()
    {
        getAudioSource().PlayAudio(coin2,1);
    }  
    public void PlaySoundGameOver()
    {
        getAudioSource().PlayAudio(clipGameOver, 1);
    }
    public void PlaySoundComplete()
    {
        getAudioSource().PlayAudio(clipComplete, 1);
    }
    public void PlaySoundOnHit()
    {
        getAudioSource().PlayAudio(effOnHit, 1);
    }
    public void PlaySoundIceBlock()
    {
        getAudioSource().PlayAudio(ice_block3, 1);
    }

   public void SoundItem()
    {
        getAudioSource().PlayAudio(clipItem, 1);
    }
    public void SoundUpgrade()
    {
        getAudioSource().PlayAudio(clipUpgrade, 1);
    }

    public void SoundBossWarning()
    {
        getAudioSource().PlayAudio(clipWarningBoss, 1);
    }
    public void SoundBossShield()
    {
        getAudioSource().PlayAudio(clipShield, 1);
    }
    public void SoundBossCreateShield()
    {
        getAudioSource().PlayAudio(clipCreateShield, 1);
    }
    public void SoundBossFire()
    {
        getAudioSource().PlayAudio(clipBossFire, 1);
    }
    public void SoundBossDie()
    {
        getAudioSource().PlayAudio(clipBossDie, 1);
    }

    public AudioSource SoundBulletSpecial1()
    {
        // The source is returned so the caller can hold it, for example to pass it to
        // SoundBulletSpecial2_2; once its clip ends it is idle and getAudioSource may hand it out
        // again.
        AudioSource s = getAudioSource();
        s.PlayAudio(clipBulletSpecial1_1, 1);
        return s;
    }
    public void SoundBulletSpecial1_2()
    {
        getAudioSource().PlayAudio(clipBulletSpecial1_2, 1);
    }

    public void SoundBulletSpecial2_1()
    {
        getAudioSource().PlayAudio(clipBulletSpecial2_1, 1);
    }
    public void SoundBulletSpecial2_2(AudioSource _audioSource)
    {
        // Returning while the given source still plays keeps repeated calls from restarting the
        // clip; the clip then plays with 0.2 as the second argument.
        if (_audioSource.isPlaying)
            return;
        _audioSource.PlayAudio(clipBulletSpecial2_2, 0.2f);
    }

    public void SoundBulletSpecial3_1()
    {
        getAudioSource().PlayAudio(clipBulletSpecial3_1, 1);

    }
    public void SoundBulletSpecial3_2()
    {
        getAudioSource().PlayAudio(clipBulletSpecial3_2, 1);
    }
}
