// Stand-in for UnityEngine's Light (lights nothing; values are stored).
namespace UnityEngine
{
    public class Light : Behaviour
    {
        [SerializeField]
        float _intensity = 1f;

        public float intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }
    }
}
