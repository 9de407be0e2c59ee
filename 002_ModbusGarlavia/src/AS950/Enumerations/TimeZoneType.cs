/*
 * Lists the time zone choices as named integer codes; it is the type of the general settings
 * TimeZone and the instrument descriptor TimeZoneId properties. The codes run from 0 to 83 with no
 * gaps, one per member. No underlying type is given, so unlike the byte-based enums beside it, its
 * values are stored as int.
 */
namespace Modbus.Garlavia.AS950.Enumerations
{
    /// <summary>
    /// Enumeration TimeZoneType
    /// </summary>
    public enum TimeZoneType
    {
        /// <summary>
        /// Numbering starts at zero, so a default-initialized TimeZoneType equals
        /// Intl_Date_Line_West and cannot be told apart from an unset value.
        /// </summary>
        Intl_Date_Line_West = 0,
        Midway_Island_Samoa = 1,
        Hawaii = 2,
        Alaska = 3,
        Pacific_Time = 4,
        Tijuana_Baha_CA = 5,
        Arizona = 6,
        Chihuahua_Lapaz_Mazatlan = 7,
        Mountain_Time = 8,
        Central_America = 9,
        Central_Time = 10,
        Guadalajara_MexicoCity_Monterrey = 11,
        Saskatchewan = 12,
        Bogata_Lima_Quito_RioBranco = 13,
        /// <summary>
        /// Eastern_Time (14) and Indiana_East (15) are distinct codes, so a stored value of 15 must
        /// not be read as 14.
        /// </summary>
        Eastern_Time = 14,
        Indiana_East = 15,
        Caracas = 16,
        Atlantic_Time = 17,
        La_Paz = 18,
        Manaus = 19,
        Santiago = 20,
        NewFoundland = 21,
        Brasilia = 22,
        Cayenne_Fortaleza = 23,
        Greenland = 24,
        Montevideo = 25,
        MidAtlantic = 26,
        Azores = 27,
        Cape_Verde_Islands = 28,
        Casablanca_Monrovia_Reykjavik = 29,
        Dublin_Edinburgh_Lisbon_London = 30,
        Amsterdam_Berlin_Bern_Rome_Stockholm_Vienna = 31,
        Belgrade_Bratislava_Budapest_Ljubljana_Prague = 32,
        Brussels_Copenhagen_Madrid_Paris = 33,
        Sarajevo_Skopje_Warsaw_Zagreb = 34,
        West_Central_Africa = 35,
        Amman = 36,
        Athens_Bucharest_Istanbul = 37,
        Beirut = 38,
        Cairo = 39,
        Harare_Pretoria = 40,
        Helsinski_Kyiv_Riga_Sofia_Tallinn_Vilnius = 41,
        Jeruslem = 42,
        Minsk = 43,
        Windhoek = 44,
        Baghdad = 45,
        Kuwait_Riyadh = 46,
        Moscow_StPetersburgh_Volograd = 47,
        Nairobi = 48,
        Tbilisi = 49,
        Tehran = 50,
        Abudhabi_Muscat = 51,
        Baku = 52,
        Caucasus_Standard_Time = 53,
        Yerevan = 54,
        Kabul = 55,
        Ekaterinburg = 56,
        Islamabad_Karachi_Tashkent = 57,
        Chennai_Kolkata_Mumbai_NewDelhi = 58,
        SriJayawardenepura = 59,
        Kathmandu = 60,
        Almaty_Novosibirsk = 61,
        Astana_Dhaka = 62,
        Yangon = 63,
        Bangkok_Hanoi_Jakarta = 64,
        Krasnoyarsk = 65,
        Beijing_Chongqing_HongKong_Urumqi = 66,
        Irkutsk_UlaanBataar = 67,
        KualaLumpur_Singapore = 68,
        Perth = 69,
        Taipei = 70,
        Osaka_Sapporo_Tokyo = 71,
        Seoul = 72,
        Yakutsk = 73,
        Adelaide = 74,
        Darwin = 75,
        Brisbane = 76,
        Canberra_Melbourne_Sydney = 77,
        Guam_PortMoresby = 78,
        Hobart = 79,
        Vladivostok = 80,
        Magadan_SolomanIs_NewCaledonia = 81,
        Auckland_Wellington = 82,
        /// <summary>
        /// This is the highest code, 83. Casting any larger number to TimeZoneType compiles but
        /// gives a value with no name, so check raw codes with Enum.IsDefined when reading them.
        /// </summary>
        Fiji_Kamchatka_MarshallIsland = 83
    }
}
