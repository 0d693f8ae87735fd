/*
 * Plain data: a weather type paired with a trigger type.
 */
using UnityEngine;
using RalraTo;

public class WeatherChangeTriggerData {
    public WeatherType wtype;
    public WeatherTriggerType triggerType;
}
