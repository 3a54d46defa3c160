using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DTMBase.HARTObjects
{
    /// <summary>
    /// Enumeration of Hart Universal Units.
    /// </summary>
    public enum HartUnit : byte
    {
        /// <summary>
        /// inches water at 68 degrees F
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [Description("inches of water at 68 degrees F")]
        inchesofwaterat68degreesF = 1,

        /// <summary>
        /// inches mercury at 0 degrees C
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [Description("inches of mercury at 0 degrees C")]
        inchesofmercuryat0degreesC = 2,

        /// <summary>
        /// feet water
        /// </summary>
        [Description("feet of water ")]
        feetofwater = 3,

        /// <summary>
        /// millimeters water at 68 degrees F
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [Description("millimeters of water at 68 degrees F")]
        millimetersofwaterat68degreesF = 4,

        /// <summary>
        /// millimeters mercury at 0 degrees C
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [Description("millimeters of mercury at 0 degrees C")]
        millimetersofmercuryat0degreesC = 5,

        /// <summary>
        /// pounds per square inch
        /// </summary>
        [Description("pounds per square inch")]
        poundspersquareinch = 6,

        /// <summary>
        /// bars
        /// </summary>
        [Description("bars")]
        bars = 7,

        /// <summary>
        /// millibar
        /// </summary>
        [Description("millibars")]
        millibars = 8,

        /// <summary>
        /// grams per square centimeter
        /// </summary>
        [Description("grams per square centimeter")]
        gramspersquarecentimeter = 9,

        /// <summary>
        /// kilograms per square centimeter
        /// </summary>
        [Description("kilograms per square centimeter")]
        kilogramspersquarecentimeter = 10,

        /// <summary>
        /// pascals
        /// </summary>
        [Description("pascals")]
        pascals = 11,

        /// <summary>
        /// kilopascals
        /// </summary>
        [Description("kilopascals")]
        kilopascals = 12,

        /// <summary>
        /// torr
        /// </summary>
        [Description("torr")]
        torr = 13,

        /// <summary>
        /// atmospheres
        /// </summary>
        [Description("atmospheres")]
        atmospheres = 14,

        /// <summary>
        /// cubic feet per minute
        /// </summary>
        [Description("cubic feet per minute")]
        cubicfeetperminute = 15,

        /// <summary>
        /// gallons per minute
        /// </summary>
        [Description("gallons per minute")]
        gallonsperminute = 16,

        /// <summary>
        /// liters per minute
        /// </summary>
        [Description("liters per minute")]
        litersperminute = 17,

        /// <summary>
        /// imperial gallons per minute
        /// </summary>
        [Description("imperial gallons per minute")]
        imperialgallonsperminute = 18,

        /// <summary>
        /// cubic meters per hour
        /// </summary>
        [Description("cubic meter per hour")]
        cubicmeterperhour = 19,

        /// <summary>
        /// feet per second
        /// </summary>
        [Description("feet per second")]
        feetpersecond = 20,

        /// <summary>
        /// meters per second
        /// </summary>
        [Description("meters per second")]
        meterspersecond = 21,

        /// <summary>
        /// gallons per second
        /// </summary>
        [Description("gallons per second")]
        gallonspersecond = 22,

        /// <summary>
        /// million gallons per day
        /// </summary>
        [Description("million gallons per day")]
        milliongallonsperday = 23,

        /// <summary>
        /// liters per second
        /// </summary>
        [Description("liters per second")]
        literspersecond = 24,

        /// <summary>
        /// million liters per day
        /// </summary>
        [Description("million liters per day")]
        millionlitersperday = 25,

        /// <summary>
        /// cubic feet per second
        /// </summary>
        [Description("cubic feet per second")]
        cubicfeetpersecond = 26,

        /// <summary>
        /// cubic feet per day
        /// </summary>
        [Description("cubic feet per day")]
        cubicfeetperday = 27,

        /// <summary>
        /// cubic meters per second
        /// </summary>
        [Description("cubic meters per second")]
        cubicmeterspersecond = 28,

        /// <summary>
        /// cubic meters per day
        /// </summary>
        [Description("cubic meters per day")]
        cubicmetersperday = 29,

        /// <summary>
        /// imperial gallons per hour
        /// </summary>
        [Description("imperial gallons per hour")]
        imperialgallonsperhour = 30,

        /// <summary>
        /// imperial gallons per day
        /// </summary>
        [Description("imperial gallons per day")]
        imperialgallonsperday = 31,

        /// <summary>
        /// Celcius degrees
        /// </summary>
        [Description("Degrees Celsius")]
        DegreesCelsius = 32,

        /// <summary>
        /// Fahrenheit degrees
        /// </summary>
        [Description("Degrees Fahrenheit")]
        DegreesFahrenheit = 33,

        ///<summary>
        /// Rankine degrees
        /// </summary>
        [Description("Degrees Rankine")]
        DegreesRankine = 34,

        /// <summary>
        /// Kelvin
        /// </summary>
        [Description("Kelvin")]
        Kelvin = 35,

        /// <summary>
        /// millivolt
        /// </summary>
        [Description("millivolts")]
        millivolts = 36,

        /// <summary>
        /// ohms
        /// </summary>
        [Description("ohms")]
        ohms = 37,

        /// <summary>
        /// hertz
        /// </summary>
        [Description("hertz")]
        hertz = 38,

        /// <summary>
        /// milliamperes
        /// </summary>
        [Description("milliamperes")]
        milliamperes = 39,

        /// <summary>
        /// gallons
        /// </summary>
        [Description("gallons")]
        gallons = 40,

        /// <summary>
        /// liters
        /// </summary>
        [Description("liters")]
        liters = 41,

        /// <summary>
        /// imperial gallons
        /// </summary>
        [Description("imperial gallons")]
        imperialgallons = 42,

        /// <summary>
        /// cubic meters
        /// </summary>
        [Description("cubic meters")]
        cubicmeters = 43,

        /// <summary>
        /// feet
        /// </summary>
        [Description("feet")]
        feet = 44,

        /// <summary>
        /// meters
        /// </summary>
        [Description("meters")]
        meters = 45,

        /// <summary>
        /// barrels
        /// </summary>
        [Description("barrels")]
        barrels = 46,

        /// <summary>
        /// inches
        /// </summary>
        [Description("inches")]
        inches = 47,

        /// <summary>
        /// centimeters
        /// </summary>
        [Description("centimeters")]
        centimeters = 48,

        /// <summary>
        /// millimeters
        /// </summary>
        [Description("millimeters")]
        millimeters = 49,

        /// <summary>
        /// minute
        /// </summary>
        [Description("minutes")]
        minutes = 50,

        /// <summary>
        /// second
        /// </summary>
        [Description("seconds")]
        seconds = 51,

        /// <summary>
        /// hour
        /// </summary>
        [Description("hours")]
        hours = 52,

        /// <summary>
        /// day
        /// </summary>
        [Description("days")]
        days = 53,

        /// <summary>
        /// centistokes
        /// </summary>
        [Description("centistokes")]
        centistokes = 54,

        /// <summary>
        /// centipoise
        /// </summary>
        [Description("centipoise")]
        centipoise = 55,

        /// <summary>
        /// microSiemens
        /// </summary>
        [Description("microsiemens")]
        microsiemens = 56,

        /// <summary>
        /// percent
        /// </summary>
        [Description("percent")]
        percent = 57,

        /// <summary>
        /// volts
        /// </summary>
        [Description("volts")]
        volts = 58,

        /// <summary>
        /// pH
        /// </summary>
        [Description("pH")]
        pH = 59,

        /// <summary>
        /// grams
        /// </summary>
        [Description("grams")]
        grams = 60,

        /// <summary>
        /// kilograms
        /// </summary>
        [Description("kilograms")]
        kilograms = 61,

        /// <summary>
        /// metric tons
        /// </summary>
        [Description("metric tons")]
        metrictons = 62,

        /// <summary>
        /// pounds
        /// </summary>
        [Description("pounds")]
        pounds = 63,

        /// <summary>
        /// short tons
        /// </summary>
        [Description("short tons")]
        shorttons = 64,

        /// <summary>
        /// long tons
        /// </summary>
        [Description("long tons")]
        longtons = 65,

        /// <summary>
        /// milliSiemens per centimeter
        /// </summary>
        [Description("milli siemens per centimeter")]
        millisiemenspercentimeter = 66,

        /// <summary>
        /// microSiemens per centimeter
        /// </summary>
        [Description("micro siemens per centimeter")]
        microsiemenspercentimeter = 67,

        /// <summary>
        /// newton
        /// </summary>
        [Description("newton")]
        newton = 68,

        /// <summary>
        /// newton meter
        /// </summary>
        [Description("newton meter")]
        newtonmeter = 69,

        /// <summary>
        /// grams per second
        /// </summary>
        [Description("grams per second")]
        gramspersecond = 70,

        /// <summary>
        /// grams per minute
        /// </summary>
        [Description("grams per minute")]
        gramsperminute = 71,

        /// <summary>
        /// grams per hour
        /// </summary>
        [Description("grams per hour")]
        gramsperhour = 72,

        /// <summary>
        /// kilograms per second
        /// </summary>
        [Description("kilograms per second")]
        kilogramspersecond = 73,

        /// <summary>
        /// kilograms per minute
        /// </summary>
        [Description("kilograms per minute")]
        kilogramsperminute = 74,

        /// <summary>
        /// kilograms per hour
        /// </summary>
        [Description("kilograms per hour")]
        kilogramsperhour = 75,

        /// <summary>
        /// kilograms per day
        /// </summary>
        [Description("kilograms per day")]
        kilogramsperday = 76,

        /// <summary>
        /// metric tons per minute
        /// </summary>
        [Description("metric tons per minute")]
        metrictonsperminute = 77,

        /// <summary>
        /// metric tons per hour
        /// </summary>
        [Description("metric tons per hour")]
        metrictonsperhour = 78,

        /// <summary>
        /// metric tons per day
        /// </summary>
        [Description("metric tons per day")]
        metrictonsperday = 79,

        /// <summary>
        /// pounds per second
        /// </summary>
        [Description("pounds per second")]
        poundspersecond = 80,

        /// <summary>
        /// pounds per minute
        /// </summary>
        [Description("pounds per minute")]
        poundsperminute = 81,

        /// <summary>
        /// pounds per hour
        /// </summary>
        [Description("pounds per hour")]
        poundsperhour = 82,

        /// <summary>
        /// pounds per day
        /// </summary>
        [Description("pounds per day")]
        poundsperday = 83,

        /// <summary>
        /// short tons per minute
        /// </summary>
        [Description("short tons per minute")]
        shorttonsperminute = 84,

        /// <summary>
        /// short tons per hour
        /// </summary>
        [Description("short tons per hour")]
        shorttonsperhour = 85,

        /// <summary>
        /// short tons per day
        /// </summary>
        [Description("short tons per day")]
        shorttonsperday = 86,

        /// <summary>
        /// long tons per hour
        /// </summary>
        [Description("long tons per hour")]
        longtonsperhour = 87,

        /// <summary>
        /// long tons per day
        /// </summary>
        [Description("long tons per day")]
        longtonsperday = 88,

        /// <summary>
        /// deka therm
        /// </summary>
        [Description("deka therm")]
        dekatherm = 89,

        /// <summary>
        /// Specific Gravity Units
        /// </summary>
        [Description("specific gravity units")]
        specificgravityunits = 90,

        /// <summary>
        /// grams per cubic centimeter
        /// </summary>
        [Description("grams per cubic centimeter")]
        gramspercubiccentimeter = 91,

        /// <summary>
        /// kilograms per cubic meter
        /// </summary>
        [Description("kilograms per cubic meter")]
        kilogramspercubicmeter = 92,

        /// <summary>
        /// pounds per gallon
        /// </summary>
        [Description("pounds per gallon")]
        poundspergallon = 93,

        /// <summary>
        /// pound per cubic feet
        /// </summary>
        [Description("pounds per cubic foot")]
        poundspercubicfoot = 94,

        /// <summary>
        /// grams per milliliter
        /// </summary>
        [Description("grams per milliliter")]
        gramspermilliliter = 95,

        /// <summary>
        /// kilograms per liter
        /// </summary>
        [Description("kilograms per liter")]
        kilogramsperliter = 96,

        /// <summary>
        /// gram per liter
        /// </summary>
        [Description("grams per liter")]
        gramsperliter = 97,

        /// <summary>
        /// pounds per cubic inch
        /// </summary>
        [Description("pounds per cubic inch")]
        poundspercubicinch = 98,

        /// <summary>
        /// short tons per cubic yard
        /// </summary>
        [Description("short tons per cubic yard")]
        shorttonspercubicyard = 99,

        /// <summary>
        /// Twaddell
        /// </summary>
        [Description("degrees twaddell")]
        degreestwaddell = 100,

        /// <summary>
        /// Brix
        /// </summary>
        [Description("degrees brix")]
        degreesbrix = 101,

        /// <summary>
        /// Baume Heavy
        /// </summary>
        [Description("degrees baume heavy")]
        degreesbaumeheavy = 102,

        /// <summary>
        /// Baume Light
        /// </summary>
        [Description("degrees baume light")]
        degreesbaumelight = 103,

        /// <summary>
        /// API
        /// </summary>
        [Description("degrees API")]
        degreesAPI = 104,

        /// <summary>
        /// Percent Solids Per Weight
        /// </summary>
        [Description("percent solids per weight")]
        percentsolidsperweight = 105,

        /// <summary>
        /// Percent Solids per Volume
        /// </summary>
        [Description("percent solids per volume")]
        percentsolidspervolume = 106,

        /// <summary>
        /// degrees balling
        /// </summary>
        [Description("degrees balling")]
        degreesballing = 107,

        /// <summary>
        /// proof per volume
        /// </summary>
        [Description("proof per volume")]
        proofpervolume = 108,

        /// <summary>
        /// proof per mass
        /// </summary>
        [Description("proof per mass")]
        proofpermass = 109,

        /// <summary>
        /// bushel
        /// </summary>
        [Description("bushels")]
        bushels = 110,

        /// <summary>
        /// cubic yards
        /// </summary>
        [Description("cubic yards")]
        cubicyards = 111,

        /// <summary>
        /// cubic feet
        /// </summary>
        [Description("cubic feet")]
        cubicfeet = 112,

        /// <summary>
        /// cubic inches
        /// </summary>
        [Description("cubic inches")]
        cubicinches = 113,

        /// <summary>
        /// inches per second
        /// </summary>
        [Description("inches per second")]
        inchespersecond = 114,

        /// <summary>
        /// inches per minute
        /// </summary>
        [Description("inches per minute")]
        inchesperminute = 115,

        /// <summary>
        /// feet per minute
        /// </summary>
        [Description("feet per minute")]
        feetperminute = 116,

        /// <summary>
        /// degrees per second
        /// </summary>
        [Description("degrees per second")]
        degreespersecond = 117,

        /// <summary>
        /// revolutions per second
        /// </summary>
        [Description("revolutions per second")]
        revolutionspersecond = 118,

        /// <summary>
        /// revolutions per minute
        /// </summary>
        [Description("revolutions per minute")]
        revolutionsperminute = 119,

        /// <summary>
        /// meters per hour
        /// </summary>
        [Description("meters per hour")]
        metersperhour = 120,



        /// <summary>
        /// normal cubic meter per hour (MKS System)
        /// </summary>
        [Description("normal cubic meter per hour MKS System")]
        normalcubicmeterperhourMKSSystem = 121,

        /// <summary>
        /// normal liter per hour (MKS System)
        /// </summary>
        [Description("normal liter per hour MKS System")]
        normalliterperhourMKSSystem = 122,

        /// <summary>
        /// standard cubic feet per minute
        /// </summary>
        [Description("standard cubic feet per minute")]
        standardcubicfeetperminute = 123,

        /// <summary>
        /// barrels liquid
        /// </summary>
        [Description("bbl liq")]
        bblliq = 124,

        /// <summary>
        /// ounce
        /// </summary>
        [Description("ounce")]
        ounce = 125,

        /// <summary>
        /// foot pound Force
        /// </summary>
        [Description("foot pound force")]
        footpoundforce = 126,

        /// <summary>
        /// kW
        /// </summary>
        [Description("kilo watt")]
        kilowatt = 127,

        /// <summary>
        /// kW h
        /// </summary>
        [Description("kilo watt hour")]
        kilowatthour = 128,

        /// <summary>
        /// hp
        /// </summary>
        [Description("horsepower")]
        horsepower = 129,

        /// <summary>
        /// cubic feet per hour
        /// </summary>
        [Description("cubic feet per hour")]
        cubicfeetperhour = 130,

        /// <summary>
        /// cubic meters per minute
        /// </summary>
        [Description("cubic meters per minute")]
        cubicmetersperminute = 131,

        /// <summary>
        /// barrels per second
        /// </summary>
        [Description("barrels per second ")]
        barrelspersecond = 132,

        /// <summary>
        /// barrels per minute
        /// </summary>
        [Description("barrels per minute ")]
        barrelsperminute = 133,

        /// <summary>
        /// barrels per hour
        /// </summary>
        [Description("barrels per hour")]
        barrelsperhour = 134,

        /// <summary>
        /// barrels per day
        /// </summary>
        [Description("barrels per day")]
        barrelsperday = 135,

        /// <summary>
        /// gallons per hour
        /// </summary>
        [Description("gallons per hour")]
        gallonsperhour = 136,

        /// <summary>
        /// imperial gallons per second
        /// </summary>
        [Description("imperial gallons per second")]
        imperialgallonspersecond = 137,

        /// <summary>
        /// liters per hour
        /// </summary>
        [Description("liters per hour")]
        litersperhour = 138,

        /// <summary>
        /// parts per million
        /// </summary>
        [Description("parts per million")]
        partspermillion = 139,

        /// <summary>
        /// mega calorie per hour
        /// </summary>
        [Description("mega calorie per hour")]
        megacalorieperhour = 140,

        /// <summary>
        /// mega joule per hour
        /// </summary>
        [Description("mega joule per hour")]
        megajouleperhour = 141,

        /// <summary>
        /// british thermal unit per hour
        /// </summary>
        [Description("british thermal unit per hour ")]
        britishthermalunitperhour = 142,

        /// <summary>
        /// degrees
        /// </summary>
        [Description("degrees")]
        degrees = 143,

        /// <summary>
        /// Radian
        /// </summary>
        [Description("radian")]
        radian = 144,

        /// <summary>
        /// inches water at 60 degrees F
        /// </summary>
        [Description("inches of water at 60 degrees F")]
        inchesofwaterat60degreesF = 145,

        /// <summary>
        /// micrograms per liter
        /// </summary>
        [Description("micrograms per liter")]
        microgramsperliter = 146,

        /// <summary>
        /// micrograms per cubic meter
        /// </summary>
        [Description("micrograms per cubic meter")]
        microgramspercubicmeter = 147,

        /// <summary>
        /// percent consistency
        /// </summary>
        [Description("percent consistency")]
        percentconsistency = 148,

        /// <summary>
        /// volume percent
        /// </summary>
        [Description("volume percent")]
        volumepercent = 149,

        /// <summary>
        /// percent steam quality
        /// </summary>
        [Description("percent steam quality")]
        percentsteamquality = 150,

        /// <summary>
        /// feet in sixteenths
        /// </summary>
        [Description("feet in sixteenths")]
        feetinsixteenths = 151,

        /// <summary>
        /// cubic feet per pound
        /// </summary>
        [Description("cubic feet per pound")]
        cubicfeetperpound = 152,

        /// <summary>
        /// picofarads
        /// </summary>
        [Description("picofarads")]
        picofarads = 153,

        /// <summary>
        /// millilitres per liter
        /// </summary>
        [Description("mililiters per liter")]
        mililitersperliter = 154,

        /// <summary>
        /// microliters per liter
        /// </summary>
        [Description("microliters per liter")]
        microlitersperliter = 155,

        /// <summary>
        /// percent plato
        /// </summary>
        [Description("percent plato")]
        percentplato = 160,

        /// <summary>
        /// percent lower explosion level
        /// </summary>
        [Description("percent lower explosion level")]
        percentlowerexplosionlevel =161,

        /// <summary>
        /// Mcal
        /// </summary>
        [Description("mega calorie")]
        megacalorie =162,

        /// <summary>
        /// kOhm
        /// </summary>
        [Description("kilo ohms")]
        kiloohms=163,

        /// <summary>
        /// MJ
        /// </summary>
        [Description("mega joule")]
        megajoule=164,

        /// <summary>
        /// btu
        /// </summary>
        [Description("british thermal unit")]
        britishthermalunit=165,

        /// <summary>
        /// m3N
        /// </summary>
        [Description("normal cubic meter MKS System")]
        normalcubicmeterMKSSystem=166,

        /// <summary>
        /// lN
        /// </summary>
        [Description("normal liter MKS System")]
        normalliterMKSSystem=167,

        /// <summary>
        /// SCF
        /// </summary>
        [Description("standard cubic feet U.S. System")]
        standardcubicfeetUSSystem=168,

        /// <summary>
        /// ppb
        /// </summary>
        [Description("parts per billion")]
        partsperbillion=169,

        /// <summary>
        /// beer barrel
        /// </summary>
        [Description("beer barrel ")]
        beerbarrel=170,

        /// <summary>
        /// beer barrels per minute
        /// </summary>
        [Description("beer barrels per minute")]
        beerbarrelsperminute=171,

        /// <summary>
        /// beer barrels per hour
        /// </summary>
        [Description("beer barrels per hour")]
        beerbarrelsperhour=172,

        /// <summary>
        /// beer barrels per day
        /// </summary>
        [Description("beer barrels per day")]
        beerbarrelsperday=173,

        /// <summary>
        /// hecto pascals
        /// </summary>
        [Description("hectoPascals")]
        hectoPascals=174,

        /// <summary>
        /// pounds per square inch absolute
        /// </summary>
        [Description("pounds per square inch absolute")]
        poundspersquareinchabsolute=175,

        /// <summary>
        /// kilograms per square meter
        /// </summary>
        [Description("kilograms per square meter")]
        kilogramspersquaremeter=176,

        /// <summary>
        /// feet of water 4 degrees C
        /// </summary>
        [Description("feet water 4 degrees C")]
        feetwater4degreesC=177,

        /// <summary>
        /// feet of water 
        /// </summary>
        [Description("feet water ")]
        feetwater=178,

        /// <summary>
        /// meters of mercury 0 degrees C
        /// </summary>
        [Description("meters of mercury at 0 degrees C")]
        metersofmercuryat0degreesC=179,

        /// <summary>
        /// std. liters per second 
        /// </summary>
        [Description("standard liter per second ")]
        standardliterpersecond=180,

        /// <summary>
        /// normal cubic meters per day
        /// </summary>
        [Description("normal cubic meter per day")]
        normalcubicmeterperday=181,

        /// <summary>
        /// normal cubic meters per minute
        /// </summary>
        [Description("normal cubic meter per minute")]
        normalcubicmeterperminute=182,

        /// <summary>
        /// normal cubic meters per second
        /// </summary>
        [Description("normal cubic meter per second")]
        normalcubicmeterpersecond=183,

        /// <summary>
        /// standard cubic feet per day
        /// </summary>
        [Description("standard cubic feet per day ")]
        standardcubicfeetperday=184,

        /// <summary>
        ///standard cubic feet per hour 
        /// </summary>
        [Description("standard cubic feet per hour ")]
        standardcubicfeetperhour=185,

        /// <summary>
        /// standard cubic feet per second
        /// </summary>
        [Description("standard cubic feet per second ")]
        standardcubicfeetpersecond=186,

        /// <summary>
        /// standard cubic meters per day
        /// </summary>
        [Description("standard cubic meter per day ")]
        standardcubicmeterperday=187,

        /// <summary>
        /// standard cubic meters per hour
        /// </summary>
        [Description("standard cubic meter per hour ")]
        standardcubicmeterperhour=188,

        /// <summary>
        /// standard cubic meters per minute
        /// </summary>
        [Description("standard cubic meter per minute ")]
        standardcubicmeterperminute=189,

        /// <summary>
        /// standard cubic meters per second
        /// </summary>
        [Description("standard cubic meter per second ")]
        standardcubicmeterpersecond=190,

        /// <summary>
        /// Gallons Per Day
        /// </summary>
        [Description("gallons per day")]
        gallonsperday = 235,

        /// <summary>
        /// hectoliters
        /// </summary>
        [Description("hectoliters")]
        hectoliters = 236,

        /// <summary>
        /// megapascals
        /// </summary>
        [Description("megapascals")]
        megapascals = 237,

        /// <summary>
        /// In H20 @ 4 Degrees C
        /// </summary>
        [Description("inches of water at 4 degrees C")]
        inchesofwaterat4degreesC =238,

        /// <summary>
        /// mmH2O @ 4 Degrees C
        /// </summary>
        [Description("millimeters of water at 4 degrees C")]
        millimetersofwaterat4degreesC =239,
    }

}
