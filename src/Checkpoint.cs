/*
 * Tracks, for one point on the course, how many times each car has passed it and when it last did,
 * indexed by car number; CarScript reads this through start.gs.wpScripts[wpNo].checkpoint.
 * RecordPass bumps the passing car's count and time, ranks it against the other cars, and updates
 * the HUD time delta, using GetTimeDiff for the player and the stored playerLeads and playerNo for
 * AI passes.
 */
using UnityEngine;

public class Checkpoint
{
    public int[] lapCount;
    public float[] passTime;
    private bool playerLeads;

    private MainHud mh;
    private int playerNo = -1;

    public Checkpoint(int carsNo, MainHud mhud)
    {
        lapCount = new int[carsNo];
        passTime = new float[carsNo];
        for (int i = 0; i < carsNo; i++)
        {
            lapCount[i] = 0;
            passTime[i] = 0f;
        }
        mh = mhud;
    }

    /**
     * Returns the number of cars that are behind the passing one in the race.
     */
    public int RecordPass(Transform car, CarScript cs)
    {
        int passingCarNo = cs.carNumber;
        passTime[passingCarNo] = Time.time;
        lapCount[passingCarNo]++;

        // number of cars out of lap
        int carsNotPassed = 0;
        // Counts cars whose count is at least the passer's, the passer included, so 1 means it got
        // here first; with counts [3,2,3] and car 1 passing, all three match and the result is 3.
        for (int i = 0; i < lapCount.Length; i++)
        {
            if (lapCount[i] >= lapCount[passingCarNo])
            {
                carsNotPassed++;
            }
        }

        // UPDATE HUD //
        if (!cs.isAI) {
            if (lapCount[passingCarNo] > 1) {
                for (int i = 0; i < lapCount.Length; i++) {
                    if(lapCount[i] < lapCount[passingCarNo] - 1) {
                        cs.start.currentConfig.achievements.unlock(Achievement.lap_an_opponent);
                    }
                }
            }
            if (carsNotPassed == 1) {
                playerLeads = true;
                playerNo = passingCarNo;
            } else {
                playerLeads = false;
                float timeDiff = GetTimeDiff(passingCarNo);
                if (!float.IsNaN(timeDiff)) {
                    mh.UpdateDelta(timeDiff);
                }
            }
        } else {
            // The player went through first, so the player's earlier time minus this car's time
            // gives a negative gap, shown only for the first AI car that follows.
            if (playerLeads) {
                mh.UpdateDelta((passTime[playerNo] - passTime[passingCarNo])); // Time diff
                playerLeads = false;
            }
        }

        return carsNotPassed;
    }

    private float GetTimeDiff(int carNo)
    {
        int lapNo = lapCount[carNo];
        float closest = -1f;
        for (int i = 0; i < lapCount.Length; i++)
        {
            if (i != carNo && lapNo == lapCount[i])
            {
                // Keeps the earliest time among other cars on the same count; 10.5 against the
                // player's 12.0 gives a delta of 1.5.
                if(closest < 0f || passTime[i] < closest) {
                    closest = passTime[i];
                }
            }
        }
        if (closest < 0f) {
            return float.NaN; // no other car on this lap: nothing to compare with
        }
        return passTime[carNo] - closest;
    }
}
