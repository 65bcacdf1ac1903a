/*
 * Holds the user name returned by a login.
 */
using UnityEngine;
using Util;

namespace Phonics
{
    public class LoginResultData
    {
        public string userName;

        #region # log save
        #endregion

    }
}
