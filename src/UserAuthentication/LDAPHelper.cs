/*
 * Reports whether the current Windows user has a directory user name. It creates the ADSystemInfo
 * COM object and checks that UserName is not empty. Any failure, such as the COM object not being
 * created, gives false.
 */
using System;
using System.Runtime.InteropServices;

namespace UserAuthentication
{
    public static class LDAPHelper
    {
        public static bool IsLDAPUser()
        {
            try
            {
                // Get user name of ADSystemInfo class.
                ActiveDs.ADSystemInfo objADSystemInfo =
                    (ActiveDs.ADSystemInfo)Activator.CreateInstance(
                    Marshal.GetTypeFromCLSID(new Guid
                    ("50B6327F-AFD1-11D2-9CB9-0000F87A369E")));

                // Convert to System.String
                string strLDAPUser = objADSystemInfo.UserName.ToString();

                if (!string.IsNullOrEmpty(strLDAPUser))
                {
                    return true;
                }

            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
