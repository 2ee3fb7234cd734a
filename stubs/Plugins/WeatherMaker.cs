// Stand-in for the Weather Maker plugin (DigitalRuby.WeatherMaker): components that keep the values they are given.
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
    public class WeatherMakerScript : MonoBehaviour
    {
    }

    public class WeatherMakerConfigurationScript : MonoBehaviour
    {
        public bool rain, snow, hail, sleet, fog;
        public float intensity, transitionDuration;

        /// <summary>
        /// Each handler here only stores its argument in a field and no weather is shown or
        /// changed, unlike the plugin, whose UI callbacks alter the weather.
        /// </summary>
        public void RainToggleChanged(bool value) { rain = value; }
        public void SnowToggleChanged(bool value) { snow = value; }
        public void HailToggleChanged(bool value) { hail = value; }
        public void SleetToggleChanged(bool value) { sleet = value; }
        public void FogChanged(bool value) { fog = value; }
        public void IntensitySliderChanged(float value) { intensity = value; }
        public void TransitionDurationSliderChanged(float value) { transitionDuration = value; }
    }

    public class WeatherMakerFallingParticleScript2D : MonoBehaviour
    {
    }

    public class WeatherMakerFullScreenFogScript : MonoBehaviour
    {
    }

    public class WeatherMakerWindScript : MonoBehaviour
    {
        [SerializeField] private WindZone windZone;

        // The wind zone on this object (added if missing).
        public WindZone WindZone
        {
            get
            {
                if (windZone == null) windZone = GetComponent<WindZone>();
                if (windZone == null) windZone = gameObject.AddComponent<WindZone>();
                return windZone;
            }
            set { windZone = value; }
        }
    }
}
