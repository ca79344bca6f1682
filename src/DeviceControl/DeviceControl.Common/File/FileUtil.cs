/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
using System.IO;
using DeviceControl.Common.Util;
using System.Security.Cryptography;

namespace DeviceControl.Common.File
{
    class FileUtil
    {
        public FileUtil()
        { }
    }
}
