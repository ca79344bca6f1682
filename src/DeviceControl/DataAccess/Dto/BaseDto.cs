/*
 * Empty serializable base class that most DTOs here derive from; it holds no state.
 */
using System;
using System.Data.Common;

namespace DeviceControl.DataAccess.Dto
{
    [Serializable]
    class BaseDto
    {
        public BaseDto() { }
    }
}
