namespace Synovik.Meta.Data
{
    /// <summary>
    /// The live data manager of each kind: made with its default values on first use, or
    /// installed by SaveManager from the save file.
    /// </summary>
    public abstract class ManagerSingleton<T> where T : ManagerSingleton<T>, new()
    {
        private static T _instance;
        private static readonly object _lockObject = new object();

        public static T Instance
        {
            get
            {
                lock (_lockObject)
                {
                    if (_instance == null)
                    {
                        _instance = new T();
                    }
                }

                return _instance;
            }
            set
            {
                lock (_lockObject)
                {
                    _instance = value;
                }
            }
        }

        /// <summary>
        /// Never creates the instance.
        /// </summary>
        public static bool IsInstantiated => _instance != null;
    }
}
