/*
 * Fills a reused SensorData with the given character, fixed grid maxima 10 and 4, and the
 * StudioManager singleton's object, character and motion lists.
 */
using Studio;

public class StudioCharaSensor
{
    private SensorData _sensor;
    public SensorData GetSensorData(StudioChara myChara)
    {
        _sensor.myChara = myChara;
        _sensor.maxGridX = 10;
        _sensor.maxGridY = 4;
        _sensor.objectList = StudioManager.instance.GetStudioObjectList();
        _sensor.charaList = StudioManager.instance.GetStudioCharaList();
        _sensor.studioMotion = StudioManager.instance.GetStudioMotionList();
        return _sensor;
    }
}
