/*
 * Places obstacles beside track waypoints when constructed. First, for each obstacle prefab, it
 * builds the list of waypoint indices whose disallowObstacles flags allow that prefab. Then it
 * makes OBSTACLE_NUMBER attempts, each picking a random prefab and spawning it at a random allowed
 * waypoint that is free, together with both of its neighbours. The usedWps array is shared across
 * attempts and records the waypoints already taken.
 */
using UnityEngine;

public class ObstacleManager
{
    GameObject[] wps;

    public ObstacleManager(GameObject[] waypoints, WaypointScript[] wpScripts, GameObject[] obstaclePrefabs)
    {
        int[][] allowedWpsPerPrefab = new int[obstaclePrefabs.Length][];
        wps = waypoints;
        
        bool[] usedWps = new bool[wps.Length];

        // The first and last waypoints are never candidates, which keeps the w - 1 and w + 1
        // neighbour checks in range.
        for (int i = 1; i < wps.Length - 1; ++i)
        {
            usedWps[i] = false;
        }
        
        float startTime = Time.realtimeSinceStartup;

        for (int j = 0; j < obstaclePrefabs.Length; ++j)
        {
            int allowedCount = 0;
            int index = 0;

            for (int i = 1; i < wps.Length - 1; ++i)
            {
                // A waypoint allows prefab j when its disallowObstacles array is too short to have
                // entry j, or when that entry is false. One pass counts the allowed waypoints, and
                // the second fills an array of exactly that size.
                if (wpScripts[i].disallowObstacles.Length <= j || !wpScripts[i].disallowObstacles[j])
                {
                    ++allowedCount;
                }
            }

            allowedWpsPerPrefab[j] = new int[allowedCount];

            for (int i = 1; i < wps.Length - 1; ++i)
            {
                if (wpScripts[i].disallowObstacles.Length <= j || !wpScripts[i].disallowObstacles[j])
                {
                    allowedWpsPerPrefab[j][index++] = i;
                }
            }
        }

        // Each attempt may place nothing, so fewer than OBSTACLE_NUMBER obstacles can appear.
        if (obstaclePrefabs != null && obstaclePrefabs.Length > 0)
        {
            for (int i = 0; i < CurrentConfig.OBSTACLE_NUMBER; ++i)
            {
                int obstacleIndex = Random.Range(0, obstaclePrefabs.Length);

                SpawnObstacle(obstaclePrefabs[obstacleIndex], allowedWpsPerPrefab[obstacleIndex], usedWps);
            }
        }
    }

    public void SpawnObstacle(GameObject obstaclePrefab, int[] allowedWpIndices, bool[] usedWps)
    {
        int wpIndex = -1;

        // a waypoint that is allowed and has no obstacle on it or beside it; none left, no obstacle
        bool freeWpLeft = false;
        // A waypoint is free when neither it nor its two neighbours is used. With an empty list,
        // or none free, nothing spawns.
        for (int i = 0; i < allowedWpIndices.Length; ++i)
        {
            int w = allowedWpIndices[i];
            freeWpLeft = freeWpLeft || !(usedWps[w] || usedWps[w - 1] || usedWps[w + 1]);
        }
        if (!freeWpLeft)
        {
            return;
        }

        // Random picks are retried until one is free; the check above guarantees that at least one
        // free waypoint exists, so this loop ends.
        do
        {
            wpIndex = allowedWpIndices[Random.Range(0, allowedWpIndices.Length)];
        }
        while (usedWps[wpIndex] || usedWps[wpIndex - 1] || usedWps[wpIndex + 1]);

        GameObject wp = wps[wpIndex];
        Vector3 spawnPosition = wp.transform.position;

        // Puts the obstacle 3 units to the left or right of the waypoint at random; Mathf.Sign
        // returns 1 for 0, so an exact 0.5 goes right.
        spawnPosition += wp.transform.right * Mathf.Sign(Random.value - 0.5f) * 3;

        // Only the chosen waypoint is marked; its neighbours are kept clear by the free test, not
        // by marking them.
        usedWps[wpIndex] = true;

        GameObject o = (GameObject)GameObject.Instantiate(obstaclePrefab, spawnPosition, wp.transform.rotation);
    }
}
