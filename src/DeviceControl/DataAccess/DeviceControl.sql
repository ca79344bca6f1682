-- DeviceControl database: schema and initial data (run once when the database file is created)
create table m_user (
    m_user_id integer primary key autoincrement,
    login_id text not null,
    login_password text not null,
    m_user_authority_id integer not null
);
create table m_unit (
    m_unit_id integer primary key autoincrement,
    unit_name text default '',
    ip_address text,
    port integer default 0,
    subnet_mask text default '',
    default_gateway text default '',
    password text default '',
    exit_unit_count integer default 0,
    unit_image_enable integer default 0,
    unit_image text,
    version1 text,
    version2 text,
    version3 text,
    operation_mode_ext integer,
    operation_mode_ext_pair integer,
    model_info integer
);
create table m_group (
    m_group_id integer primary key autoincrement,
    group_name text not null
);
create table m_group_unit_matching (
    m_group_id integer not null,
    m_unit_id integer not null,
    primary key (m_group_id, m_unit_id)
);
create table m_user_unit_matching (
    m_user_id integer not null,
    m_unit_id integer not null,
    primary key (m_user_id, m_unit_id)
);
create table m_mic (
    m_mic_id integer primary key autoincrement,
    m_unit_id integer not null,
    mic_no integer not null,
    mic_name text default '',
    mic_color integer default 0,
    mic_reg_ch integer default 0,
    dect_id integer default 0,
    is_used integer default 0
);
create table m_antenna (
    m_antenna_id integer primary key autoincrement,
    m_unit_id integer not null,
    antenna_no integer not null,
    antenna_name text default ''
);
create table m_function_code (
    m_function_id integer primary key autoincrement,
    funciton_code text not null unique
);
create table m_function_access_right (
    m_user_authority_id integer not null,
    connection_type integer not null,
    m_function_id integer not null,
    access_right_settings integer not null,
    primary key (m_user_authority_id, connection_type, m_function_id)
);

-- initial account (role 1: system manager)
insert into m_user (login_id, login_password, m_user_authority_id) values ('Admin', 'Admin12345', 1);

insert into m_function_code (funciton_code) values
    ('Login'), ('GetLang'), ('DBFileCheck'),
    ('UserList'), ('UserAdd'), ('UserUpdate'), ('UserDelete'),
    ('GroupList'), ('GroupInfoList'), ('GroupAdd'), ('GroupUpdate'), ('GroupDelete'),
    ('UnitList'), ('AllUnitList'), ('UnitAdd'), ('UnitUpdate'), ('UnitDelete'), ('SetInitPassword'),
    ('MainUnitInfoList'), ('MainUnitSummaryInfo'), ('UnitListStatus'), ('ErrorNotify'),
    ('ChannelLevel'), ('Console'), ('MachineVerify'), ('SlotMonitor'), ('SpectrumAnalyzer'),
    ('TransmissionQualityDetermination'), ('WalkTest'),
    ('MicRegister'), ('MicRemove'), ('LogInfo'), ('VersionUpdate'), ('SetupUnit');

-- connection type 1 (Definition.DEVICE_USE.MODEM): the system manager may use every command,
-- an operating user (role 3) only the viewing and status commands
insert into m_function_access_right (m_user_authority_id, connection_type, m_function_id, access_right_settings)
    select 1, 1, m_function_id, 1 from m_function_code;
insert into m_function_access_right (m_user_authority_id, connection_type, m_function_id, access_right_settings)
    select 3, 1, m_function_id,
           case when funciton_code in ('Login', 'GetLang', 'GroupInfoList', 'MainUnitInfoList', 'MainUnitSummaryInfo',
                                       'UnitListStatus', 'ErrorNotify', 'ChannelLevel') then 1 else 0 end
    from m_function_code;
