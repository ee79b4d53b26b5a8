// Stand-in for the social vendor's sign-in (login SDK): the account a setting names, the device's
// sign-in session and plain profile pictures
using System;
using UnityEngine;

namespace SignIn
{
    public class SignInAccount
    {
        public string Id;
        public string Name;
    }

    /// <summary>
    /// Signs in as the local user named by the environment variable GAME_SIGNIN_USER (nobody when
    /// it is empty: the sign-in fails). The account stays signed in on this device (PlayerPrefs)
    /// until LogOut.
    /// </summary>
    public static class SignInService
    {
        public const string UserVariable = "GAME_SIGNIN_USER";
        private const string SessionKey = "SignInAccount";

        /// <summary>
        /// The sign-in dialog: the named account, now signed in on this device; null when nobody
        /// signs in.
        /// </summary>
        public static SignInAccount LogIn()
        {
            var name = Environment.GetEnvironmentVariable(UserVariable);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            PlayerPrefs.SetString(SessionKey, name);
            PlayerPrefs.Save();
            return GetAccount(name);
        }

        /// <summary>
        /// The account still signed in on this device (no dialog), or null.
        /// </summary>
        public static SignInAccount CurrentAccount
        {
            get
            {
                var id = PlayerPrefs.GetString(SessionKey, "");
                return id != "" && id == Environment.GetEnvironmentVariable(UserVariable) ? GetAccount(id) : null;
            }
        }

        public static void LogOut()
        {
            PlayerPrefs.DeleteKey(SessionKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The public profile of an account (a local user's account is named after the user).
        /// </summary>
        public static SignInAccount GetAccount(string id)
        {
            return new SignInAccount { Id = id, Name = id };
        }

        /// <summary>
        /// The account's profile picture: a plain picture in a colour of its own.
        /// </summary>
        public static Texture2D GetPicture(string id, int width, int height, TextureFormat format)
        {
            uint hash = 17;
            foreach (var c in id)
            {
                hash = hash * 31 + c;
            }

            var color = new Color((hash & 0xFF) / 255f, (hash >> 8 & 0xFF) / 255f, (hash >> 16 & 0xFF) / 255f);
            var picture = new Texture2D(width, height, format, false);
            var pixels = new Color[width * height];
            Array.Fill(pixels, color);
            picture.SetPixels(pixels);
            picture.Apply();
            return picture;
        }
    }
}
