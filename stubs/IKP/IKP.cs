// Stand-in for the kid-profile sign-in service: not the real service. Signed out unless the
// host signs a user in; posted achievements are written to the log.
using System;
using UnityEngine;

namespace Assets.Common.IKP.Scripts
{
    public class IKP
    {
        public static readonly IKP Instance = new IKP();

        private string activeKidId;

        /// <summary>
        /// The signed-in user's login; null when signed out.
        /// </summary>
        public string Login { get; private set; }

        public bool UserIsValid()
        {
            return !string.IsNullOrEmpty(this.Login);
        }

        public string GetActiveKidId()
        {
            return this.activeKidId;
        }

        /// <summary>
        /// For the host: signs a user in with the given kid active.
        /// </summary>
        public void SignIn(string login, string kidId)
        {
            this.Login = login;
            this.activeKidId = kidId;
        }

        /// <summary>
        /// For the host: signs the user out.
        /// </summary>
        public void SignOut()
        {
            this.Login = null;
            this.activeKidId = null;
        }

        public static void PostAchievements(string key, int value)
        {
            Debug.Log("IKP: PostAchievements " + key + " " + value);
        }
    }
}
