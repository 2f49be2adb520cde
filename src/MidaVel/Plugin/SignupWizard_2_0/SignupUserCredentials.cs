/*
 * Declares an internal credential helper whose constructor and three methods, taking the backend,
 * email, password and result callbacks, all have empty bodies.
 */
using System;
using MidaVel.Plugin.Backend;
using UnityEngine;
using MidaVel.Plugin;

namespace MidaVel.Plugin.SignupWizard_2_0
{
    internal class SignupUserCredentials
    {
        public SignupUserCredentials()
        {
           
        }

        internal void DoesUserExist(IIdentity backend, string email, DoesUserExistResult callback)
        {
            
        }

        internal void CreateNewUserPassword(IIdentity backend, string email, string password, CreateUserResult callback)
        {
           
        }

        internal void LoginWithPassword(string password, Action<TokenResult> callback)
        {
            
        }
    }
}
