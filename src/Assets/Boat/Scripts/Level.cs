namespace Assets.Boat.Scripts
{
    /// <summary>
    /// Уровень состоит из нескольких заданий
    /// </summary>
    public class Level
    {
        /// <summary>
        /// Tasks are kept in array order.
        /// </summary>
        public Task[] tasks;

        /// <summary>
        /// Задача, набор цифр[0-9] и пропусков[*]
        /// </summary>
        public class Task
        {
            /// <summary>
            /// Что собрать
            /// </summary>
            public string caption;

            /// <summary>
            /// Из чего собирать
            /// </summary>
            public string excess;

            /// <summary>
            /// Собирать не по порядку
            /// </summary>
            public bool random;

            /// <summary>
            /// Препятствия
            /// </summary>
            public int barriers;

            /// <summary>
            /// Муравьи
            /// </summary>
            public int ants;
        }
    }
}
