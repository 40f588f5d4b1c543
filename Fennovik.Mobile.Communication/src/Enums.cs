/*
 * Enumerations shared by the communication code: command sets for the gateway and the logger,
 * gateway result codes, an acknowledgement status and a pair of device selectors. GatewayProtocol
 * and LoggerProtocol take default values counted from zero in listed order, so inserting or
 * reordering members changes the value of every later member.
 */
namespace Fennovik.Mobile.Communication
{
    public enum GatewayProtocol
    {
        GW_START_TRANSPARANTMODE,
        GW_END_TRANSPARANTMODE,
        GW_START_WAKEUPSESSION,
        GW_START_WAKEUP_SESSION_LOGGER,
        GW_END_AWAKESLOT_LOGGER,
        GW_GET_DATETIME,
        GW_GET_BAT_LVL,
        GW_GET_HARDWARE_VERSION,
        GW_GET_SOFTWARE_VERSION,
        GW_GET_SERIAL_NO,
        GW_REBOOT,
        GW_TURNOFF,
        GW_ADD_BT_HOST,
        GW_START_BT_INTERFACE,
        GW_READ_ENCRYPTION_KEY,
        GW_WRITE_ENCRYPTION_KEY,
        GW_READ_NETWORK_ID,
        GW_WRITE_NETWORK_ID,
        GW_APPLY_SETTINGS,
        GW_GET_DEVICE_ADDRESS,
        GW_TURN_OFF_SR,
        GW_SET_WAKEUP_SESSION_DURATION,
        GW_GET_WAKEUP_SESSION_DURATION,
        GW_READ_BATTERY,
    }

    public enum GatewayResultStatus
    {
        /// <summary>
        /// Starting at 1 gives the members after it the values 2 through 7 in order; no member
        /// holds 0.
        /// </summary>
        SUCCESS = 1,
        ERROR,
        TIMEOUT,
        DXT_END,
        PASSWORD_ERROR,
        SR_NOT_READY,
        SIM_PIN_ALREADY_DISABLED
    }

    public enum AckNackMessageStatus
    {
        Ack = 0x01,
        Nack = 0x02
    }

    public enum DiverNumber
    {
        Baro = 0x00,
        Diver = 0x01
    }

    public enum LoggerProtocol
    {
        LG_GET_BASE_INFO,
        LG_GET_BAT_VOLTAGE,
        LG_GET_DATABLOCK,
        LG_GET_DATETIME,
        LG_GET_IDENTIFICATION_CODE,
        LG_GET_LOCACTION_CODE,
        LG_GET_STATUS,
        LG_START_LOGGER
    }
}
