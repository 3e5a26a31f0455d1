using UnityEngine;

public class GrFog : MonoBehaviour 
{
    public Color _fogColor;
    public float _fogDensity;
    public Color _ambientLight;

    private bool old_fog;
    private Color old_fogColor;
    private float old_fogDensity;
    private Color old_ambientLight;

    public void Activate()
    {
        //back up fog and ambient lighting setting
        old_fog = RenderSettings.fog;
        old_fogColor = RenderSettings.fogColor;
        old_fogDensity = RenderSettings.fogDensity;
        old_ambientLight = RenderSettings.ambientLight;

        //turn on fog and set new fog param's	
        RenderSettings.fog = true;
        RenderSettings.fogColor = _fogColor;
        RenderSettings.fogDensity = _fogDensity;
        RenderSettings.ambientLight = _ambientLight;
    }

    public void Restore()
    {
        //restore old fog and ambient lighting setting
        RenderSettings.fog = old_fog;
        RenderSettings.fogColor = old_fogColor;
        RenderSettings.fogDensity = old_fogDensity;
        RenderSettings.ambientLight = old_ambientLight;
    }
}
