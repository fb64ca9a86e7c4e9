// Stand-in for the AutoLocalization package's single-asset base class.
using UnityEngine;

namespace AutoLocalization
{
    public class SingletonScriptableObject<T> : ScriptableObject where T : SingletonScriptableObject<T>
    {
        static T _entity;

        static SingletonScriptableObject()
        {
            Driver.ResetHooks += () => _entity = null;
        }

        // The last instance made (ScriptableObject.CreateInstance<T>()); an empty one is made when there is none.
        public static T Entity
        {
            get
            {
                if (_entity == null)
                {
                    CreateInstance<T>();
                }
                return _entity;
            }
        }

        protected SingletonScriptableObject()
        {
            _entity = (T)this;
        }
    }
}
