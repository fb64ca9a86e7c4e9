// Stand-in for UnityEngine's Animator (animates nothing; the state last played is stored).
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        string _stateName;
        int _layer;
        float _normalizedTime;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _stateName = stateName;
            _layer = layer;
            _normalizedTime = normalizedTime;
        }
    }
}
