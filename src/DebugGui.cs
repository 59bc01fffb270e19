/*
 * Builds on-screen text meters for each car (lap time, speed and driver stats) plus waypoint
 * labels, all created disabled, then lets callers overwrite their text by car number. The arrays
 * are sized by the car count given to the constructor. SetupCarDebug must run for a car before its
 * update methods, which index those slots directly.
 */
using System;
using UnityEngine;

public class DebugGui
{
    private GUIText[] lapTimeMeters;
    private GUIText[] speedMeters;
    private GUIText[] driverStats;

    public const bool NO_DEBUG_GUI = true;

    private Vector3 viewportOffset = Vector3.zero;

    public DebugGui(int carsNo)
    {
        lapTimeMeters = new GUIText[carsNo];
        speedMeters = new GUIText[carsNo];
        driverStats = new GUIText[carsNo];
    }

    private GUIText AddMeter(CarScript cs, float xCoord, float yCoord)
    {
        // Stacks each car's meter 0.03 below the previous one in viewport units, so car 2's lap
        // meter sits at y 0.44.
        float yOffset = 0.03f * cs.carNumber;
        GameObject gm = new GameObject("meter");
        gm.transform.Translate(xCoord, yCoord - yOffset, 0f);
        gm.AddComponent("GUIText");
        gm.guiText.material.color = cs.driver.color;
        gm.guiText.text = cs.transform.name + " meter.";
        gm.guiText.enabled = false;
        return gm.guiText;
    }

    public void SetupCarDebug(Transform car)
    {
        CarScript cs = car.GetComponent(typeof(CarScript)) as CarScript;
        lapTimeMeters[cs.carNumber] = AddMeter(cs, 0.75f, 0.5f);
        speedMeters[cs.carNumber] = AddMeter(cs, 0.5f, 0.9f);
        driverStats[cs.carNumber] = AddMeter(cs, 0.1f, 0.7f);
        // The placeholders run out of order: name first, then start reflexes, turning reflexes,
        // turning skill, max throttle and engine power divided by 1000, and driving skill.
        driverStats[cs.carNumber].text = String.Format(
                "[{5}] SR: {4:d} | TR: {0:d} | TS: {1:f} | POW: {2:f}*{6:f} | DS: {3:f}",
                cs.driver.turningReflexes,
                cs.driver.turningSkill,
                cs.driver.car.maxThrottle,
                cs.driver.drivingSkill,
                cs.driver.startReflexes,
                cs.driver.name,
                cs.driver.car.enginePower / 1000f);
    }

    public GUIText AddWaypointDebugLabel()
    {
        GameObject goPos = new GameObject("debugLabel");
        goPos.AddComponent("GUIText");
        goPos.guiText.fontSize = 14;
        goPos.guiText.text = "---";
        goPos.guiText.enabled = false;
        return goPos.guiText;
    }

    public void UpdateCarLapTimeMeter(Transform car, string text)
    {
        CarScript cs = car.GetComponent(typeof(CarScript)) as CarScript;
        int carNumber = cs.carNumber;
        lapTimeMeters[carNumber].text = text;
    }

    public void UpdateWaypointDebugLabel(Transform waypoint, GUIText label, string text)
    {
        label.text = text;
        // Viewport coordinates run from 0 to 1 across the screen, which is how a GUIText's
        // transform position is read, so the label follows the waypoint's projection.
        Vector3 v = Camera.main.WorldToViewportPoint(waypoint.position) + viewportOffset; // viewportOffset helps to move text viewport
        label.transform.position = v;
    }

    public void UpdateSpeedMeter(int carNumber, string text)
    {
        speedMeters[carNumber].text = text;
    }

    public void UpdateDriverStats(int carNumber, string text)
    {
        driverStats[carNumber].text = text;
    }
}
