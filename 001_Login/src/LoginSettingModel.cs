/*
 * Holds the login preferences that LoginWindow loads and saves through SerializeUtils. Password is
 * kept only when IsRememberPassword is on.
 */
using System;

namespace Login
{
    [Serializable]
    public class LoginSettingModel
    {
        public string Account { get; set; }

        public string Password { get; set; }

        public bool IsRememberPassword { get; set; }

        public bool IsAutoLogin { get; set; }
    }
}
