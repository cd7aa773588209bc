// Stand-in for the Unity engine (not Unity's code): a light and the camera's flare layer: their settings are kept, nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        float _range = 10f, _intensity = 1f, _bounceIntensity = 1f;
        Color _color = Color.white;

        public float range { get { return _range; } set { _range = value; } }
        public float intensity { get { return _intensity; } set { _intensity = value; } }
        public float bounceIntensity { get { return _bounceIntensity; } set { _bounceIntensity = value; } }
        public Color color { get { return _color; } set { _color = value; } }
    }

    public class FlareLayer : Behaviour { }
}
