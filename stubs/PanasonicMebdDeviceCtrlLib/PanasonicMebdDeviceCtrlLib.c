/*
 * STAND-IN for the maker's native device library PanasonicMebdDeviceCtrlLib.dll.
 *
 * This is not the maker's library and holds none of its code: it is written from the callers in
 * src/ (DectMicDevice, the P/Invoke declarations and the wrapper structures) so that DeviceControl
 * runs on a machine without the library or a receiver unit. It opens no socket and drives no
 * hardware. Each device id is one simulated DECT microphone receiver unit kept in memory: it keeps
 * the state the calls set and reports it back (unit name and versions, 8 antennas, 100 mic
 * registration slots, 16 current mics, data-status flags per command, levels, slot table,
 * spectrum, transmission quality, walk test, log, maintenance console, firmware update steps).
 * Built by src/DeviceControl.csproj with gcc into libPanasonicMebdDeviceCtrlLib.so beside the program.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define PMDC_SND_VERSION_LENGTH 8
#define PMDC_SND_UNIT_NAME_LENGTH 32
#define PMDC_SND_IMAGE_DATA_LENGTH 172800
#define PMDC_SND_AUTH_DATA_LENGTH 16
#define PMDC_SND_DECTID_LENGTH 8
#define PMDC_SND_LOG_PARAM_LENGTH 11
#define PMDC_SND_MAX_ANTENNA_NUM 8
#define PMDC_SND_MAX_MIC_NUM 100
#define PMDC_SND_MAX_CURRENT_MIC_NUM 16
#define PMDC_SND_MAX_LOG_COUNT 14000
#define PMDC_SND_SLOT_MAX_NUM 12
#define PMDC_SND_TESTCOMMAND_LINE_LENGTH 513
#define PMDC_SND_TESTCOMMAND_MAX_STORE_NUM 50
#define PMDC_SND_VUPDATA_MAX_LENGTH 32768
#define PMDC_SND_SPECTRUMANALYZER_REF_NUM 33
#define EXT_UNIT_NUM 3

#define MAX_DEVICES 256
#define DEVICE_TYPE_DECTMIC 131072
#define RESTART_SECONDS 3.0
#define TQD_READS 3

enum {
    CMD_SystemData = 131072, CMD_CurrentData, CMD_LevelInform, CMD_LogData, CMD_MicStatus, CMD_AddMic,
    CMD_DeleteMic, CMD_Confirm, CMD_SlotMonitor, CMD_SpectrumAnalyzer, CMD_WalkTest, CMD_TestCommand,
    CMD_Reset, CMD_Vup, CMD_VupData, CMD_ErrorInfo, CMD_DataStatus, CMD_KeepAliveInterval, CMD_AuthInfo,
    CMD_PortInfo, CMD_ResetDataStatus, CMD_TransmissionQualityDetermination, CMD_InitPassword
};
enum { OP_START = 0, OP_STOP, OP_EXEC };
enum { ST_OFF = 0, ST_CONNECTED, ST_ERROR, ST_REMOTE, ST_NEED_PASSWORD_INIT };
enum { NO_DEVICE = 0x0F };
enum { TARGET_MAIN = 0, TARGET_EXT, TARGET_ANTENNA, TARGET_MIC, TARGET_ANTENNA_STATION };
enum { BATTERY_RED = 0, BATTERY_ORANGE, BATTERY_GREEN };
enum { SLOT_EMPTY = 0, SLOT_USED };
enum { LOG_CONNECT = 1, LOG_MIC_REGISTER, LOG_MIC_REMOVE, LOG_VUP_START, LOG_VUP_END, LOG_PASSWORD_INIT, LOG_CONSOLE };

/* ---- structures, laid out as the C# wrapper structures marshal them ---- */
typedef struct {
    void *pHr;
    char authUserId[40];
    char authPasswords[40];
    int authSessionInfo;
    char *pCommandStr;
    char *pParamStr;
    char *pReceiveStr;
    unsigned int receiveStrSize;
    union { double d; void *p; int i; } union1;
    union { double d; void *p; int i; } union2;
} sPMDC_DeviceCtrlParamStruct;

typedef struct { int isUpdated; int result; } sPMDC_SND_DataStatusPart;
typedef struct {
    sPMDC_SND_DataStatusPart systemDataAll, systemDataMainExtUnit, systemDataImage, systemDataAuth,
        systemDataAntenna, systemDataMic, currentData, levelInform, log, slotMonitor, spectrumAnalyzer,
        walkTest, testCommand, error, reset, vup, vupData, transmissionQualityDetermination;
} sPMDC_SND_DataStatus;

typedef struct { char version1[9], version2[9], version3[9]; } sPMDC_SND_CommconVersionInfo;

typedef struct {
    char dataVersion[PMDC_SND_VERSION_LENGTH + 1];
    char unitName[PMDC_SND_UNIT_NAME_LENGTH + 1];
    int isEnabledImage;
    sPMDC_SND_CommconVersionInfo version;
    char ipAddress[20], subnetMask[20], defaultGateway[20];
    unsigned int portNo;
    int unitChNum, sync, standbyTime, batteryType, audioPriority, operationMode;
    sPMDC_SND_CommconVersionInfo ext1Version, ext2Version, ext3Version;
    int isOperationModeExtOn, isOperationModeExtPair, isSecurityEnhanceMode;
} sPMDC_SND_SystemData_MainExtUnitData;
typedef struct { unsigned int dataSize; unsigned char data[PMDC_SND_IMAGE_DATA_LENGTH]; } sPMDC_SND_SystemData_MainUnitImageData;
typedef struct { unsigned char authData[PMDC_SND_AUTH_DATA_LENGTH]; } sPMDC_SND_SystemData_MainUnitAuthData;
typedef struct {
    char antennaName[PMDC_SND_UNIT_NAME_LENGTH + 1];
    sPMDC_SND_CommconVersionInfo version;
    int fieldSelection, fieldSelectionRights;
} sPMDC_SND_SystemData_AntennaUnitDataPart;
typedef struct { sPMDC_SND_SystemData_AntennaUnitDataPart antenna[PMDC_SND_MAX_ANTENNA_NUM]; } sPMDC_SND_SystemData_AntennaUnitData;
typedef struct {
    int isRegistered;
    char dectId[PMDC_SND_DECTID_LENGTH + 1];
    char micName[PMDC_SND_UNIT_NAME_LENGTH + 1];
    int regChannel;
    unsigned int micColor;
    int model, sense, hpf;
    sPMDC_SND_CommconVersionInfo version;
} sPMDC_SND_SystemData_MicDataPart;
typedef struct { sPMDC_SND_SystemData_MicDataPart mic[PMDC_SND_MAX_MIC_NUM]; } sPMDC_SND_SystemData_MicData;
typedef struct {
    int type;
    sPMDC_SND_SystemData_MainExtUnitData mainExtUnitData;
    sPMDC_SND_SystemData_MainUnitImageData mainUnitImageData;
    sPMDC_SND_SystemData_MainUnitAuthData mainUnitAuthData;
    sPMDC_SND_SystemData_AntennaUnitData antennaUnitData;
    sPMDC_SND_SystemData_MicData micData;
} sPMDC_SND_SystemData;

typedef struct { int status, isPhsDetected, isFeedUnit, isCoaxialConversionUnit; } sPMDC_SND_CurrentData_AntennaStatus;
typedef struct {
    unsigned int no;
    int status, batteryStatus;
    unsigned int rfLevel;
    int refLevelError;
    unsigned short audioLevel;
    int connectedAntennaNo;
    unsigned int Volume;
    int isMuted;
} sPMDC_SND_CurrentData_MicStatus;
typedef struct {
    int unitStatus;
    int extUnitStatus[EXT_UNIT_NUM];
    int syncStatus;
    sPMDC_SND_CurrentData_AntennaStatus antennaStatus[PMDC_SND_MAX_ANTENNA_NUM];
    sPMDC_SND_CurrentData_MicStatus micStatus[PMDC_SND_MAX_CURRENT_MIC_NUM];
} sPMDC_SND_CurrentData;

typedef struct { struct { unsigned int refLevel, audioLevel; } mic[PMDC_SND_MAX_CURRENT_MIC_NUM]; } sPMDC_SND_MicLevelInform;
typedef struct { unsigned int storedDataNum; char result[PMDC_SND_TESTCOMMAND_MAX_STORE_NUM][PMDC_SND_TESTCOMMAND_LINE_LENGTH]; } sPMDC_SND_TestCommandResult;
typedef struct { int target; unsigned int targetNo; int slotStatus[PMDC_SND_SLOT_MAX_NUM]; int micNo[PMDC_SND_SLOT_MAX_NUM]; } sPMDC_SND_SlotMonitorInfo;
typedef struct { int target; unsigned int targetNo; unsigned int rssi[PMDC_SND_SPECTRUMANALYZER_REF_NUM]; int isDetectLteBase; } sPMDC_SND_SpectrumAnalyzerInfo;
typedef struct { int target; unsigned int targetNo, time, rssi, connectedAntennaNo; } sPMDC_SND_WalkTestInfo;
typedef struct { int target; unsigned int targetNo, result, send_bytes, recv_bytes; } sPMDC_SND_TransmissionQualityDeterminationInfo;
typedef struct { unsigned int logId, logCount; unsigned char logParam[PMDC_SND_LOG_PARAM_LENGTH]; } sPMDC_SND_LogDataPart;
typedef struct { int type; unsigned int dataNum; sPMDC_SND_LogDataPart logData[PMDC_SND_MAX_LOG_COUNT]; } sPMDC_SND_LogData;
typedef struct { int operation, target, deviceNo; } sPMDC_SND_ReqMonitor; /* sPMDC_SND_ReqConfirm has the same layout */
typedef struct { int operation, micNo; } sPMDC_SND_AddMicInfo;
typedef struct { int operation, target, deviceNo, vupTarget; } sPMDC_SND_VupControl;
typedef struct { int target, deviceNo, vupTarget; unsigned char data[PMDC_SND_VUPDATA_MAX_LENGTH + 1]; int dataLen; } sPMDC_SND_VupData;

/* ---- one simulated receiver unit ---- */
typedef struct {
    char password[41];
    int keepAliveInterval;
    int unitError;
    int antennaOff[PMDC_SND_MAX_ANTENNA_NUM];
    int battery[PMDC_SND_MAX_CURRENT_MIC_NUM];
    unsigned int nextDectId;
    unsigned int tick;
    sPMDC_SND_SystemData sys;
    sPMDC_SND_CurrentData cur;
    sPMDC_SND_DataStatus ds;
    int levelOn;
    int confirmOn;
    sPMDC_SND_ReqMonitor slot, spectrum, walk, tqd;
    unsigned int tqdReads, walkTime;
    sPMDC_SND_TestCommandResult console;
    sPMDC_SND_LogDataPart log[PMDC_SND_MAX_LOG_COUNT];
    unsigned int logNum, logSent, logFrom;
    int vupActive;
    long vupBytes;
    double mainRestartUntil;
    double extRestartUntil[EXT_UNIT_NUM];
} Unit;

static Unit *units[MAX_DEVICES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static double now_seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static Unit *unit_of(int devId)
{
    return (devId >= 0 && devId < MAX_DEVICES) ? units[devId] : NULL;
}

static void set_part(sPMDC_SND_DataStatusPart *part, int result)
{
    part->isUpdated = 1;
    part->result = result;
}

static void add_log(Unit *u, unsigned int id, int p0, int p1)
{
    if (u->logNum >= PMDC_SND_MAX_LOG_COUNT) {
        memmove(u->log, u->log + 1, sizeof(u->log[0]) * (PMDC_SND_MAX_LOG_COUNT - 1));
        u->logNum--;
        if (u->logSent > 0) u->logSent--;
    }
    sPMDC_SND_LogDataPart *entry = &u->log[u->logNum++];
    memset(entry, 0, sizeof(*entry));
    entry->logId = id;
    entry->logCount = u->logNum;
    entry->logParam[0] = (unsigned char)p0;
    entry->logParam[1] = (unsigned char)p1;
}

static void set_version(sPMDC_SND_CommconVersionInfo *v, const char *version)
{
    snprintf(v->version1, sizeof(v->version1), "%s", version);
    snprintf(v->version2, sizeof(v->version2), "%s", "1.00R00");
    snprintf(v->version3, sizeof(v->version3), "%s", "1.00R00");
}

/* the mic registration slot that is the current mic of a channel, or -1 */
static int current_mic(Unit *u, int channel)
{
    for (int i = 0; i < PMDC_SND_MAX_MIC_NUM; i++) {
        if (u->sys.micData.mic[i].isRegistered && u->sys.micData.mic[i].regChannel == channel) return i;
    }
    return -1;
}

/* recompute the current data from the unit's state; flag it when it changed */
static void refresh(Unit *u)
{
    double now = now_seconds();
    sPMDC_SND_CurrentData c;
    memset(&c, 0, sizeof(c));
    if (now < u->mainRestartUntil) c.unitStatus = ST_OFF;
    else if (u->password[0] == '\0') c.unitStatus = ST_NEED_PASSWORD_INIT;
    else c.unitStatus = u->unitError ? ST_ERROR : ST_CONNECTED;
    for (int k = 0; k < EXT_UNIT_NUM; k++) c.extUnitStatus[k] = now < u->extRestartUntil[k] ? NO_DEVICE : ST_CONNECTED;
    for (int a = 0; a < PMDC_SND_MAX_ANTENNA_NUM; a++) c.antennaStatus[a].status = u->antennaOff[a] ? ST_OFF : ST_CONNECTED;
    for (int j = 0; j < PMDC_SND_MAX_CURRENT_MIC_NUM; j++) {
        int slot = current_mic(u, j);
        sPMDC_SND_CurrentData_MicStatus *m = &c.micStatus[j];
        if (slot < 0) continue;
        m->no = slot;
        m->status = ST_CONNECTED;
        m->batteryStatus = u->battery[j];
        m->rfLevel = 4;
        m->audioLevel = 3;
        m->connectedAntennaNo = j % PMDC_SND_MAX_ANTENNA_NUM;
        m->Volume = 10;
    }
    if (memcmp(&c, &u->cur, sizeof(c)) != 0) {
        u->cur = c;
        set_part(&u->ds.currentData, 0);
    }
}

static void console_line(Unit *u, const char *line)
{
    if (u->console.storedDataNum < PMDC_SND_TESTCOMMAND_MAX_STORE_NUM) {
        snprintf(u->console.result[u->console.storedDataNum++], PMDC_SND_TESTCOMMAND_LINE_LENGTH, "%s", line);
    }
}

/* the maintenance console: battery <ch> red|orange|green, error on|off, antenna <no> on|off, version */
static void run_console(Unit *u, const char *command)
{
    char word[32] = "", value[32] = "", line[PMDC_SND_TESTCOMMAND_LINE_LENGTH];
    int no = -1;
    memset(&u->console, 0, sizeof(u->console));
    snprintf(line, sizeof(line), "> %s", command);
    console_line(u, line);
    if (sscanf(command, "battery %d %31s", &no, value) == 2 && no >= 0 && no < PMDC_SND_MAX_CURRENT_MIC_NUM
        && (!strcmp(value, "red") || !strcmp(value, "orange") || !strcmp(value, "green"))) {
        u->battery[no] = !strcmp(value, "red") ? BATTERY_RED : !strcmp(value, "orange") ? BATTERY_ORANGE : BATTERY_GREEN;
        snprintf(line, sizeof(line), "battery of channel %d: %s", no, value);
    } else if (sscanf(command, "error %31s", value) == 1 && (!strcmp(value, "on") || !strcmp(value, "off"))) {
        u->unitError = !strcmp(value, "on");
        snprintf(line, sizeof(line), "unit error: %s", value);
    } else if (sscanf(command, "antenna %d %31s", &no, value) == 2 && no >= 0 && no < PMDC_SND_MAX_ANTENNA_NUM
               && (!strcmp(value, "on") || !strcmp(value, "off"))) {
        u->antennaOff[no] = !strcmp(value, "off");
        snprintf(line, sizeof(line), "antenna %d: %s", no, value);
    } else if (sscanf(command, "%31s", word) == 1 && !strcmp(word, "version")) {
        snprintf(line, sizeof(line), "version %s %s %s", u->sys.mainExtUnitData.version.version1,
                 u->sys.mainExtUnitData.version.version2, u->sys.mainExtUnitData.version.version3);
    } else {
        snprintf(line, sizeof(line), "unknown command (battery <ch> red|orange|green, error on|off, antenna <no> on|off, version)");
    }
    console_line(u, line);
    add_log(u, LOG_CONSOLE, 0, 0);
    set_part(&u->ds.testCommand, 0);
}

static void start_restart(Unit *u, int target, int deviceNo)
{
    double until = now_seconds() + RESTART_SECONDS;
    if (target == TARGET_EXT && deviceNo >= 0 && deviceNo < EXT_UNIT_NUM) u->extRestartUntil[deviceNo] = until;
    else u->mainRestartUntil = until;
}

static int vup_target_valid(const sPMDC_SND_VupControl *c)
{
    switch (c->target) {
    case TARGET_MAIN: return c->deviceNo == 0;
    case TARGET_EXT: return c->deviceNo >= 0 && c->deviceNo < EXT_UNIT_NUM;
    case TARGET_ANTENNA: return c->deviceNo >= 0 && c->deviceNo < PMDC_SND_MAX_ANTENNA_NUM;
    case TARGET_ANTENNA_STATION: return 1;
    default: return 0;
    }
}

static sPMDC_SND_DataStatusPart *status_part(Unit *u, int commandId)
{
    switch (commandId) {
    case CMD_CurrentData: return &u->ds.currentData;
    case CMD_LevelInform: return &u->ds.levelInform;
    case CMD_LogData: return &u->ds.log;
    case CMD_SlotMonitor: return &u->ds.slotMonitor;
    case CMD_SpectrumAnalyzer: return &u->ds.spectrumAnalyzer;
    case CMD_WalkTest: return &u->ds.walkTest;
    case CMD_TestCommand: return &u->ds.testCommand;
    case CMD_ErrorInfo: return &u->ds.error;
    case CMD_Reset: return &u->ds.reset;
    case CMD_Vup: return &u->ds.vup;
    case CMD_VupData: return &u->ds.vupData;
    case CMD_TransmissionQualityDetermination: return &u->ds.transmissionQualityDetermination;
    default: return NULL;
    }
}

static int monitor(sPMDC_SND_ReqMonitor *state, const sPMDC_SND_ReqMonitor *req, sPMDC_SND_DataStatusPart *part)
{
    if (req == NULL) return -1;
    *state = *req;
    memset(part, 0, sizeof(*part));
    return 0;
}

/* ---- exported functions (only those DectMicDevice calls) ---- */
int AddDevice2(const char *pIpAddress, int deviceType, int *devId, sPMDC_DeviceCtrlParamStruct param, int httpPort)
{
    if (deviceType != DEVICE_TYPE_DECTMIC || devId == NULL) return -1;
    pthread_mutex_lock(&lock);
    int id = 0;
    while (id < MAX_DEVICES && units[id] != NULL) id++;
    Unit *u = id < MAX_DEVICES ? calloc(1, sizeof(Unit)) : NULL;
    if (u == NULL) {
        pthread_mutex_unlock(&lock);
        return -1;
    }
    units[id] = u;
    snprintf(u->password, sizeof(u->password), "%.40s", param.authPasswords);
    sPMDC_SND_SystemData_MainExtUnitData *m = &u->sys.mainExtUnitData;
    snprintf(m->dataVersion, sizeof(m->dataVersion), "%s", "1");
    snprintf(m->unitName, sizeof(m->unitName), "Unit %d", id + 1);
    set_version(&m->version, "2.90R01");
    set_version(&m->ext1Version, "2.90R01");
    set_version(&m->ext2Version, "2.90R01");
    set_version(&m->ext3Version, "2.90R01");
    snprintf(m->ipAddress, sizeof(m->ipAddress), "%s", pIpAddress ? pIpAddress : "");
    snprintf(m->subnetMask, sizeof(m->subnetMask), "%s", "255.255.255.0");
    m->portNo = httpPort;
    m->isOperationModeExtOn = 1;
    for (int a = 0; a < PMDC_SND_MAX_ANTENNA_NUM; a++) set_version(&u->sys.antennaUnitData.antenna[a].version, "1.10R00");
    for (int j = 0; j < PMDC_SND_MAX_CURRENT_MIC_NUM; j++) u->battery[j] = BATTERY_GREEN;
    u->nextDectId = 0x00100000u + (unsigned int)id * 0x1000u;
    set_part(&u->ds.systemDataAll, 0);
    add_log(u, LOG_CONNECT, 0, 0);
    refresh(u);
    *devId = id;
    pthread_mutex_unlock(&lock);
    return 0;
}

int ReConnectDevice1(const char *pIpAddress, int deviceType, int devId, sPMDC_DeviceCtrlParamStruct param, int httpPort)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(devId);
    if (u != NULL) {
        snprintf(u->password, sizeof(u->password), "%.40s", param.authPasswords);
        set_part(&u->ds.systemDataAll, 0);
        refresh(u);
    }
    pthread_mutex_unlock(&lock);
    return u != NULL ? 0 : -1;
}

int RemoveDevice(int devId, sPMDC_DeviceCtrlParamStruct param)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(devId);
    if (u != NULL) {
        units[devId] = NULL;
        free(u);
    }
    pthread_mutex_unlock(&lock);
    return u != NULL ? 0 : -1;
}

static int set_param(Unit *u, int commandId, sPMDC_DeviceCtrlParamStruct *param)
{
    void *p = param->union1.p;
    switch (commandId) {
    case CMD_KeepAliveInterval:
        u->keepAliveInterval = param->union1.i;
        return 0;
    case CMD_InitPassword:
        if (param->authPasswords[0] == '\0') return -1;
        snprintf(u->password, sizeof(u->password), "%.40s", param->authPasswords);
        add_log(u, LOG_PASSWORD_INIT, 0, 0);
        return 0;
    case CMD_LevelInform:
        u->levelOn = param->union1.i != OP_STOP;
        memset(&u->ds.levelInform, 0, sizeof(u->ds.levelInform));
        return 0;
    case CMD_TestCommand:
        if (param->pCommandStr == NULL) return -1;
        run_console(u, param->pCommandStr);
        return 0;
    case CMD_Confirm:
        if (p == NULL) return -1;
        u->confirmOn = ((sPMDC_SND_ReqMonitor *)p)->operation != OP_STOP;
        return 0;
    case CMD_SlotMonitor:
        return monitor(&u->slot, p, &u->ds.slotMonitor);
    case CMD_SpectrumAnalyzer:
        return monitor(&u->spectrum, p, &u->ds.spectrumAnalyzer);
    case CMD_WalkTest:
        u->walkTime = 0;
        return monitor(&u->walk, p, &u->ds.walkTest);
    case CMD_TransmissionQualityDetermination:
        u->tqdReads = 0;
        return monitor(&u->tqd, p, &u->ds.transmissionQualityDetermination);
    case CMD_AddMic: {
        sPMDC_SND_AddMicInfo *info = p;
        if (info == NULL || info->micNo < 0 || info->micNo >= PMDC_SND_MAX_CURRENT_MIC_NUM) return -1;
        if (info->operation == OP_STOP) return 0;
        for (int i = 0; i < PMDC_SND_MAX_MIC_NUM; i++) {
            sPMDC_SND_SystemData_MicDataPart *mic = &u->sys.micData.mic[i];
            if (mic->isRegistered) continue;
            memset(mic, 0, sizeof(*mic));
            mic->isRegistered = 1;
            mic->regChannel = info->micNo;
            snprintf(mic->dectId, sizeof(mic->dectId), "%08X", ++u->nextDectId);
            set_version(&mic->version, "1.00R00");
            set_part(&u->ds.systemDataMic, 0);
            add_log(u, LOG_MIC_REGISTER, info->micNo, i);
            return 0;
        }
        return -1;
    }
    case CMD_DeleteMic: {
        int no = param->union1.i;
        if (no < 0 || no >= PMDC_SND_MAX_MIC_NUM || !u->sys.micData.mic[no].isRegistered) return -1;
        memset(&u->sys.micData.mic[no], 0, sizeof(u->sys.micData.mic[no]));
        set_part(&u->ds.systemDataMic, 0);
        add_log(u, LOG_MIC_REMOVE, no, 0);
        return 0;
    }
    case CMD_Vup: {
        sPMDC_SND_VupControl *c = p;
        if (c == NULL || !vup_target_valid(c)) return -1;
        if (c->operation == OP_START) {
            u->vupActive = 1;
            u->vupBytes = 0;
            add_log(u, LOG_VUP_START, c->target, c->deviceNo);
            set_part(&u->ds.vup, 0);
        } else if (c->operation == OP_EXEC) {
            set_part(&u->ds.vup, u->vupActive && u->vupBytes > 0 ? 0 : -1);
        } else {
            u->vupActive = 0;
            add_log(u, LOG_VUP_END, c->target, c->deviceNo);
            start_restart(u, c->target, c->deviceNo);
            set_part(&u->ds.vup, 0);
        }
        return 0;
    }
    case CMD_VupData: {
        sPMDC_SND_VupData *d = p;
        if (d == NULL || !u->vupActive || d->dataLen <= 0 || d->dataLen > PMDC_SND_VUPDATA_MAX_LENGTH) return -1;
        u->vupBytes += d->dataLen;
        set_part(&u->ds.vupData, 0);
        return 0;
    }
    case CMD_ResetDataStatus: {
        int id = param->union1.i;
        if (id == CMD_SystemData) {
            memset(&u->ds, 0, offsetof(sPMDC_SND_DataStatus, currentData));
            return 0;
        }
        sPMDC_SND_DataStatusPart *part = status_part(u, id);
        if (part == NULL) return -1;
        memset(part, 0, sizeof(*part));
        return 0;
    }
    default:
        return -1;
    }
}

int SetParam(int devId, int commandId, sPMDC_DeviceCtrlParamStruct param)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(devId);
    int result = u != NULL ? set_param(u, commandId, &param) : -1;
    if (u != NULL) refresh(u);
    pthread_mutex_unlock(&lock);
    return result;
}

int ReqParam(int devId, int commandId, sPMDC_DeviceCtrlParamStruct param)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(devId);
    int result = -1;
    if (u != NULL && commandId == CMD_LogData) {
        /* 0: all entries, 1: the entries newer than the last ones handed out */
        u->logFrom = param.union1.i == 1 ? u->logSent : 0;
        set_part(&u->ds.log, 0);
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static int get_param(Unit *u, int commandId, void *p)
{
    if (p == NULL) return -1;
    switch (commandId) {
    case CMD_DataStatus:
        if (u->levelOn) set_part(&u->ds.levelInform, 0);
        if (u->slot.operation == OP_START) set_part(&u->ds.slotMonitor, 0);
        if (u->spectrum.operation == OP_START) set_part(&u->ds.spectrumAnalyzer, 0);
        if (u->walk.operation == OP_START) set_part(&u->ds.walkTest, 0);
        /* a measurement through an antenna that is off gets no answer */
        if (u->tqd.operation == OP_START && !(u->tqd.target == TARGET_ANTENNA && u->tqd.deviceNo >= 0
                && u->tqd.deviceNo < PMDC_SND_MAX_ANTENNA_NUM && u->antennaOff[u->tqd.deviceNo])) {
            set_part(&u->ds.transmissionQualityDetermination, 0);
        }
        memcpy(p, &u->ds, sizeof(u->ds));
        return 0;
    case CMD_SystemData: {
        int type = ((sPMDC_SND_SystemData *)p)->type;
        memcpy(p, &u->sys, sizeof(u->sys));
        ((sPMDC_SND_SystemData *)p)->type = type;
        return 0;
    }
    case CMD_CurrentData:
        memcpy(p, &u->cur, sizeof(u->cur));
        return 0;
    case CMD_LevelInform: {
        sPMDC_SND_MicLevelInform *level = p;
        u->tick++;
        for (int j = 0; j < PMDC_SND_MAX_CURRENT_MIC_NUM; j++) {
            int on = u->cur.micStatus[j].status == ST_CONNECTED;
            level->mic[j].refLevel = on ? 1 + (u->tick + j) % 5 : 0;
            level->mic[j].audioLevel = on ? (u->tick * 3 + j) % 6 : 0;
        }
        return 0;
    }
    case CMD_TestCommand:
        memcpy(p, &u->console, sizeof(u->console));
        memset(&u->ds.testCommand, 0, sizeof(u->ds.testCommand));
        return 0;
    case CMD_SlotMonitor: {
        sPMDC_SND_SlotMonitorInfo *info = p;
        info->target = u->slot.target;
        info->targetNo = u->slot.deviceNo;
        for (int s = 0; s < PMDC_SND_SLOT_MAX_NUM; s++) {
            info->micNo[s] = s < PMDC_SND_MAX_CURRENT_MIC_NUM && u->cur.micStatus[s].status == ST_CONNECTED ? (int)u->cur.micStatus[s].no : -1;
            info->slotStatus[s] = info->micNo[s] >= 0 ? SLOT_USED : SLOT_EMPTY;
        }
        memset(&u->ds.slotMonitor, 0, sizeof(u->ds.slotMonitor));
        return 0;
    }
    case CMD_SpectrumAnalyzer: {
        sPMDC_SND_SpectrumAnalyzerInfo *info = p;
        u->tick++;
        info->target = u->spectrum.target;
        info->targetNo = u->spectrum.deviceNo;
        for (int i = 0; i < PMDC_SND_SPECTRUMANALYZER_REF_NUM; i++) info->rssi[i] = 20 + (u->tick + i * 7) % 10;
        info->isDetectLteBase = 0;
        memset(&u->ds.spectrumAnalyzer, 0, sizeof(u->ds.spectrumAnalyzer));
        return 0;
    }
    case CMD_WalkTest: {
        sPMDC_SND_WalkTestInfo *info = p;
        info->target = u->walk.target;
        info->targetNo = u->walk.deviceNo;
        info->time = u->walkTime++;
        info->rssi = 60 + info->time % 20;
        info->connectedAntennaNo = (u->walk.deviceNo + info->time / 10) % PMDC_SND_MAX_ANTENNA_NUM;
        memset(&u->ds.walkTest, 0, sizeof(u->ds.walkTest));
        return 0;
    }
    case CMD_TransmissionQualityDetermination: {
        sPMDC_SND_TransmissionQualityDeterminationInfo *info = p;
        u->tqdReads++;
        info->target = u->tqd.target;
        info->targetNo = u->tqd.deviceNo;
        info->send_bytes = u->tqdReads * 1000;
        info->recv_bytes = u->tqdReads * 1000;
        info->result = u->tqdReads >= TQD_READS ? 1 : 0;
        if (info->result != 0) u->tqd.operation = OP_STOP;
        memset(&u->ds.transmissionQualityDetermination, 0, sizeof(u->ds.transmissionQualityDetermination));
        return 0;
    }
    case CMD_LogData: {
        sPMDC_SND_LogData *data = p;
        data->dataNum = u->logNum - u->logFrom;
        memcpy(data->logData, u->log + u->logFrom, sizeof(u->log[0]) * data->dataNum);
        u->logSent = u->logNum;
        memset(&u->ds.log, 0, sizeof(u->ds.log));
        return 0;
    }
    default:
        return -1;
    }
}

int GetParam(int devId, int commandId, sPMDC_DeviceCtrlParamStruct *pParam)
{
    pthread_mutex_lock(&lock);
    Unit *u = unit_of(devId);
    int result = -1;
    if (u != NULL && pParam != NULL) {
        refresh(u);
        result = get_param(u, commandId, pParam->union1.p);
    }
    pthread_mutex_unlock(&lock);
    return result;
}
