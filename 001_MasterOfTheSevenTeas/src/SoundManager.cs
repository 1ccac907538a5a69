/*
 * Keeps named sound effects and songs in two lists, each entry counting the add calls that still
 * hold it, and plays them by ID. Sound effects are throttled: playing one sets a countdown that
 * update lowers by one per call, and the sound stays silent until the countdown is back at zero.
 * Songs go through the shared MediaPlayer, and currentMusicTrack remembers the last ID started so
 * that muting, unmuting, removal and playMusicNoRestart can act on it. Both entry types are
 * structs, so every change reads an entry into a local, edits it and writes it back into the list.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework ;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace MasterOfTheSevenTeas
{
    public class SoundManager
    {
        private List<soundData> soundList; // list of all the sounds available to the game

        private List<musicData> musicList; // list of all music to be played in the game

        /// <summary>
        /// mute blocks new music and stops the current song; muteSounds only blocks new effects in
        /// playSound.
        /// </summary>
        private bool mute = false;

        private bool muteSounds = false;

        /// <summary>
        /// Null until a song starts, and again after the playing song is removed.
        /// </summary>
        private string currentMusicTrack; // current song being played

        public SoundManager()
        {
            Initialize();   
        }

        private void Initialize()
        {
            soundList = new List<soundData>();
            musicList = new List<musicData>();
        }

        /// <summary>
        /// A repeated ID only raises the user count; the SoundEffect passed in is then ignored and
        /// the first one registered is kept.
        /// </summary>
        public void addSound(SoundEffect soundIn, string iDIn)
        {
            bool alreadyAdded = false;
            for (int i = 0; i < soundList.Count; i++)
            {
                if (soundList[i].iD == iDIn)
                {
                    // soundList[i] yields a copy of the struct, so its field can't be changed in
                    // place and the edited copy must be stored back.
                    soundData tmpData = soundList[i];
                    tmpData.classesUsingCount += 1;
                    soundList[i] = tmpData;
                    alreadyAdded = true;
                    break;
                }
            }
            if(!alreadyAdded)
            {
                soundData tmp = new soundData();
                tmp.classesUsingCount = 1;
                tmp.iD = iDIn;
                tmp.sound = soundIn;
                // The throttle counts update calls: a sound played now can play again only after
                // 30 more calls to update.
                tmp.minPeriod = 30;
                soundList.Add(tmp);
            }
        }

        public void removeSound(string iDIn)
        {
            //need to reduce the number of classes using this sound (class requesting it sound be unloaded)
            //using a counter for the number of usages
            for (int i = 0; i < soundList.Count; i++)
            {
                if (soundList[i].iD == iDIn)
                {
                    // Each remove undoes one add, and the entry goes only when its last user
                    // removes it; an unknown ID does nothing.
                    if (soundList[i].classesUsingCount > 1)
                    {
                        soundData tmpData = soundList[i];
                        tmpData.classesUsingCount -= 1;
                        soundList[i] = tmpData;
                    }
                    else
                    {
                        soundList.RemoveAt(i);
                    }
                    // Breaking right after RemoveAt also avoids reading past the shifted list.
                    break;
                }
            }
        }

        public void playSound(string iDIn)
        {
            // While muted, requests are dropped and no countdown starts.
            if (!muteSounds)
            {
                for (int i = 0; i < soundList.Count; i++)
                {
                    if (soundList[i].iD == iDIn)
                    {
                        // A non-zero countdown means the sound played too recently, so the request
                        // is silently ignored.
                        if (soundList[i].lastPlayed == 0)
                        {
                            soundData tmpData = soundList[i];
                            tmpData.lastPlayed = tmpData.minPeriod;
                            soundList[i] = tmpData;
                            soundList[i].sound.Play();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same reference counting as addSound, applied to songs.
        /// </summary>
        public void addMusic(Song musicIn, string iDIn)
        {
            bool alreadyAdded = false;
            for (int i = 0; i < musicList.Count; i++)
            {
                if (musicList[i].iD == iDIn)
                {
                    musicData tmpData = musicList[i];
                    tmpData.classesUsingCount += 1;
                    musicList[i] = tmpData;
                    alreadyAdded = true;
                    break;
                }
            }
            if (!alreadyAdded)
            {
                musicData tmp = new musicData();
                tmp.classesUsingCount = 1;
                tmp.iD = iDIn;
                tmp.music = musicIn;
                musicList.Add(tmp);
            }
        }

        public void removeMusic(string iDIn)
        {
            //need to reduce the number of classes using this sound (class requesting it sound be unloaded)
            //using a counter for the number of usages
            for (int i = 0; i < musicList.Count; i++)
            {
                if (musicList[i].iD == iDIn)
                {
                    if (musicList[i].classesUsingCount > 1)
                    {
                        musicData tmpData = musicList[i];
                        tmpData.classesUsingCount -= 1;
                        musicList[i] = tmpData;
                    }
                    else
                    {
                        // When the last user removes the song now playing, playback stops and
                        // currentMusicTrack is cleared before the entry goes.
                        if (musicList[i].iD == currentMusicTrack)
                        {
                            MediaPlayer.Stop();
                            currentMusicTrack = null;
                        }
                        musicList.RemoveAt(i);
                    }
                    break;
                }
            }
        }

        public void playMusic(string iDIn)
        {
            // MediaPlayer.GameHasControl is false while the user's own music is playing; in that
            // case, or when muted, nothing starts and currentMusicTrack keeps its old value.
            if (!mute && MediaPlayer.GameHasControl)
            {
                for (int i = 0; i < musicList.Count; i++)
                {
                    if (musicList[i].iD == iDIn)
                    {
                        // Play starts the song from its beginning, even if that song is already
                        // playing.
                        MediaPlayer.Play(musicList[i].music);
                        MediaPlayer.IsRepeating = true;
                        currentMusicTrack = iDIn;
                    }
                }
            }
        }

        /// <summary>
        /// With restartMusic true this acts like playMusic. With false it starts the song only if
        /// its ID differs from currentMusicTrack, so repeating the playing ID leaves the song
        /// running uninterrupted.
        /// </summary>
        public void playMusicNoRestart(string iDIn, bool restartMusic)
        {
            if (!mute && restartMusic)
            {
                if (MediaPlayer.GameHasControl)
                {
                    for (int i = 0; i < musicList.Count; i++)
                    {
                        if (musicList[i].iD == iDIn)
                        {
                            MediaPlayer.Play(musicList[i].music);
                            MediaPlayer.IsRepeating = true;
                            currentMusicTrack = iDIn;
                        }
                    }
                }
            }
            else if (!mute && currentMusicTrack != iDIn && !restartMusic && MediaPlayer.GameHasControl)
            {
                for (int i = 0; i < musicList.Count; i++)
                {
                    if (musicList[i].iD == iDIn)
                    {
                        MediaPlayer.Play(musicList[i].music);
                        MediaPlayer.IsRepeating = true;
                        currentMusicTrack = iDIn;
                    }
                }
            }
        }

        /// <summary>
        /// minPeriod and lastPlayed count calls to this method, and each countdown stops at zero.
        /// </summary>
        public void update()
        {
            //update the countdown in the sound list
            for (int i = 0; i < soundList.Count; i++)
            {
                if (soundList[i].lastPlayed > 0)
                {
                    soundData tmpData = soundList[i];
                    tmpData.lastPlayed -= 1;
                    soundList[i] = tmpData;
                }
            }
        }

        public void muteMusic(bool muteIn)
        {
            // mute is read before it is overwritten, so only a change from muted to unmuted
            // restarts currentMusicTrack from its beginning; a null or removed track starts
            // nothing.
            if (!muteIn && mute && MediaPlayer.GameHasControl) // starting the music
            {
                for (int i = 0; i < musicList.Count; i++)
                {
                    if (musicList[i].iD == currentMusicTrack)
                    {
                        MediaPlayer.Play(musicList[i].music);
                    }
                }
            }
            mute = muteIn;

            // Muting stops playback but keeps currentMusicTrack, which lets the unmute branch
            // above start it again.
            if (mute && MediaPlayer.GameHasControl)
            {
                MediaPlayer.Stop();
            }
        }

        public void muteSoundEffects(bool muteIn)
        {
            // Only playSound reads this flag, so effects already started keep playing.
            muteSounds = muteIn;
        }

        public void muteAll(bool muteIn)
        {
            // Effects are set first, then muteMusic stops or restarts the current track.
            muteSoundEffects(muteIn);
            muteMusic(muteIn);
        }
    }

    // a sound effect registered under its ID, with its users and its repeat throttle
    internal struct soundData
    {
        public string iD;
        public SoundEffect sound;
        /// <summary>
        /// Number of addSound calls for this ID not yet matched by removeSound.
        /// </summary>
        public int classesUsingCount;
        /// <summary>
        /// Number of update calls the sound stays blocked after it plays.
        /// </summary>
        public int minPeriod;
        /// <summary>
        /// Update calls left before the sound may play again; 0 means it is ready.
        /// </summary>
        public int lastPlayed;
    }

    // a song registered under its ID, with its users
    internal struct musicData
    {
        public string iD;
        public Song music;
        /// <summary>
        /// Same user count as in soundData; songs have no throttle.
        /// </summary>
        public int classesUsingCount;
    }
}
