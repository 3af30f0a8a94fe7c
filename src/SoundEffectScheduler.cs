/*
 * Collects sound effects with their delays into batches that Wait markers separate, then hands out
 * one batch per call as EffectManager.EffectInWait entries. The marker is a null entry in the
 * shared schedule list. GetNextPlaylist removes everything up to and including the first marker.
 * It merges sounds with the same asset whose timings lie close together, then yields one wait
 * entry for each sound that remains.
 */
using System;
using System.Collections.Generic;

public class SoundEffectScheduler
{
    class Sound
    {
        const float threshold = 0.1f;

        public readonly float timing;
        public readonly string assetName;
        /// <summary>
        /// Starts at 1 and goes up by one for each near-duplicate that RemoveDuplicates folds into
        /// this sound.
        /// </summary>
        public int count;

        public Sound( string assetName, float timing )
        {
            this.timing = timing;
            this.assetName = assetName;
            this.count = 1;
        }

        public bool IsSame( Sound other )
        {
            if ( other == null )
                return false;

            float delta = Math.Abs( timing - other.timing );
            // Two sounds match when the asset names are equal and their timings differ by less
            // than 0.1. For example, 0.50 and 0.55 merge, but 0.5 and 0.7 do not.
            return delta < threshold && this.assetName == other.assetName;
        }

        public override string ToString()
        {
            return "(" + timing + ")" + assetName;
        }

        public EffectManager.EffectInWait Convert()
        {
            return new EffectManager.EffectInWait( 
                () => new InGameSoundEffect( this.assetName ),
                this.timing
            );
        }
    }

    private readonly List<Sound> schedule = new List<Sound>();

    public void Add( string sound, float delay )
    {
        // Empty names are dropped here, so null stays reserved as the batch marker.
        if ( string.IsNullOrEmpty( sound ) )
            return;

        this.schedule.Add( new Sound( sound, delay ) );
    }

    public void Wait()
    {
        // 以下のAddの時、keyがnullだとWaitになるので注意
        this.schedule.Add( null );
    }

    public IEnumerable<EffectManager.EffectInWait> GetNextPlaylist() 
    {
        if ( this.schedule.IsNullOrEmpty() ) yield break;

        List<Sound> playlist = TakeOffFirstList();
        if ( playlist.IsNullOrEmpty() ) yield break;

        RemoveDuplicates( playlist );

        // This is an iterator, so the batch is taken off the schedule only when the caller starts
        // enumerating.
        foreach( Sound sound in playlist )
        {
            yield return sound.Convert();
        }
    }

    private List<Sound> TakeOffFirstList()
    {
        List<Sound> firstList = null;
        int nullIndex = this.schedule.FindIndex( element => element == null );
        if ( nullIndex >= 0 )
        {
            firstList = new List<Sound>( this.schedule.GetRange( 0, nullIndex ) );
            // Removes nullIndex+1 items, so the marker is consumed too. For example, [a, b, null,
            // c] returns [a, b] and leaves [c]. With no marker, the whole schedule becomes the
            // batch.
            this.schedule.RemoveRange( 0, nullIndex + 1 );
        }
        else
        {
            firstList = new List<Sound>( this.schedule );
            this.schedule.Clear();
        }

        return firstList;
    }

    void RemoveDuplicates( List<Sound> playlist )
    {
        for ( int i=0; i<playlist.Count; i++ )
        {
            Sound sound = playlist[ i ];
            for ( int j=i+1; j<playlist.Count; j++ )
            {
                // Every later entry is compared with the earliest kept sound, so the first
                // occurrence survives with its own timing.
                if ( sound.IsSame( playlist[ j ] ) )
                {
                    sound.count++;
                    playlist.RemoveAt( j );
                    // RemoveAt shifts the later items down one place, so j steps back to test the
                    // item that moved into slot j.
                    j--;
                }
            }
        }
    }
}
