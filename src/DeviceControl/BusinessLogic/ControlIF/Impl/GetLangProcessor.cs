/*
 * Answers a language request with "ja" when the current culture name is exactly "ja" or "ja-JP",
 * and with "en" otherwise, without using the database connection.
 */
using System;
using System.Globalization;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    class GetLangProcessor : IProcessor
    {
        public DataAccess.Command.CommandBase DoProcess(DataAccess.Command.CommandBase message, DataAccess.IDbConnection connection)
        {
            DataAccess.Command.ResponseSuccessCommand resCom = new DataAccess.Command.ResponseSuccessCommand();
            // This is set before the try, so if reading the culture throws, the catches log it and
            // the response still carries "en".
            resCom.data = "en";

            try
            {
                //Get NetCulture
                string cultureName = CultureInfo.CurrentCulture.Name;

                // Names are compared exactly, so any other name, such as "en-US", falls through to
                // "en".
                if ("ja".Equals(cultureName) || "ja-JP".Equals(cultureName))
                {
                    resCom.data = "ja";
                }
                else
                {
                    resCom.data = "en";
                }
            }
            catch (System.PlatformNotSupportedException ex)
            {
                Common.Log.Error("", ex);
            }
            catch (Exception e)
            {
                Common.Log.Error("", e);
            }

            return resCom;
        }
    }
}
