/*
 * Base data holder for a device. Each public virtual property reads and writes its own protected
 * backing field, so derived classes can override any accessor.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web.Script.Serialization;

namespace DeviceControl.DataAccess.Dto
{
    [Serializable]
    class DeviceDto : BaseDto
    {
        /// <summary>
        /// device_id reads -1 until a value is assigned.
        /// </summary>
        [ScriptIgnore]
        protected int m_deviceID = -1;
        [ScriptIgnore]
        protected string m_device_type;
        [ScriptIgnore]
        protected string m_conn_mode;

        [ScriptIgnore]
        protected String m_uniqueID;
        protected int? m_device_auto_id;
        [ScriptIgnore]
        protected String m_password;

        [ScriptIgnore]
        protected String m_ip_address;

        /// <summary>
        /// Both id lists start empty, and their getters return the list itself, so callers add and
        /// remove ids in place.
        /// </summary>
        [ScriptIgnore]
        protected List<int> m_group_id_list = new List<int>();
        [ScriptIgnore]
        protected List<int> m_user_id_list = new List<int>();

        public virtual String device_type
        {
            get { return m_device_type; }
            set { m_device_type = value; }
        }
        public virtual String conn_mode
        {
            get { return m_conn_mode; }
            set { m_conn_mode = value; }
        }

        public virtual String uniqueID
        {
            get { return m_uniqueID; }
            set { m_uniqueID = value; }
        }
        /// <summary>
        /// device_auto_id is nullable and has no initializer, so it stays null until set.
        /// </summary>
        public virtual int? device_auto_id
        {
            get { return m_device_auto_id; }
            set { m_device_auto_id = value; }
        }

        public virtual int device_id
        {
            get { return m_deviceID; }
            set { m_deviceID = value; }
        }

        public virtual String password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public virtual String ip_address
        {
            get { return m_ip_address; }
            set { m_ip_address = value; }
        }

        public virtual List<int> group_id_list
        {
            get { return m_group_id_list; }
            set { m_group_id_list = value; }
        }
        public virtual List<int> user_id_list
        {
            get { return m_user_id_list; }
            set { m_user_id_list = value; }
        }
    }
}
