/*
 * Declares the byte and int enumerations used with the device link: a one-byte address value, two
 * memory read command codes, and the configuration kinds. The Description attributes on
 * CONFIGURATION members hold the Russian display text for each kind.
 */
using System.IO.Ports;
using System.ComponentModel;

namespace NorvaRix
{
    enum CommandAdr : byte
    {
        adr = 0x01
    }

    public enum CommandMemory : byte
    {
        [System.ComponentModel.Description("Чтение EEPROM байт не выравненное по границе строки")]
        ReadEEPROMbyte = 0,
        [System.ComponentModel.Description("Чтение EEPROM инверсных байт не выравненное по границе строки")]
        ReadEEPROMinvbyte = 4,
    }

    
    /// <summary>
    /// NONE is 0 and has no Description. The other members run from 1 to 10 in declaration order,
    /// and each carries display text.
    /// </summary>
    public enum CONFIGURATION : int
    {
        NONE = 0,
        [Description("Настрйка конфигурации")]
        V_ADR = 1,
        [Description("Параметры")]
        V_832 = 2,
        [Description("VV-кан. 8")]
        V_832_UI = 3,
        [Description("Кан.8 УРК-Н")]
        V_URK_8 = 4,
        [Description("Кан.8 ")]
        V_8 = 5,
        [Description("Кан.8 + ")]
        V_8p = 6,
        [Description("Кан.4-X ")]
        V_4 = 7,
        [Description("Кан.2-G")]
        V_2_GSM = 8,
        [Description("Кан.2")]
        V_2 = 9,
        [Description("Кан.8+16 ")]
        V_8_16 = 10
    };

}
