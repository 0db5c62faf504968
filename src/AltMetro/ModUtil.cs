/*
 * Helpers shared by the rest of the app through the static fields of ModMain. SetGlobal picks a
 * supported culture and language from the device locale. Get_Data and SaveData move the stored
 * settings in and out of ModMain, and the unit, speed and degree routines then read those
 * one-letter unit codes. The geodesy routines (GeoDistance, GeoAzimut, RagmedGPS) work in radians
 * and cache an earth radius in ModMain.ragmed. The rest are text helpers: padding, resource
 * lookup, parsing numbers typed with either decimal mark, and compass labels.
 */
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Runtime;
using MelraRen;
using Java.Util;
using System;
using System.Globalization;
using System.Xml;

namespace AltMetro
{
    class ModUtil
    {
        /// <summary>
        /// Reads the first device locale and passes it through VerifyCulture and then VerifyLang.
        /// When the device language is not one the app supports, the configuration locale is
        /// switched to the chosen culture. It then sets the default thread culture and fills
        /// ModMain.cultInfo and numbInfo, which ConvertDecimal relies on. For example, a device on
        /// "nl-NL" becomes "en-GB" with language "en", so the locale is switched and BritUnits
        /// becomes true.
        /// </summary>
        public static void SetGlobal()
        {
            // Any exception is swallowed. In that case indebug and BritUnits stay false, and the
            // culture fields stay as far as they were set before the throw.
            try
            {
                ModMain.indebug = false;
                ModMain.BritUnits = false;
                var conf = Android.App.Application.Context.Resources.Configuration;                  // xamarin libera se non scrivo in globale
                ModMain.cLocale = conf.Locales.Get(0);
                ModMain.cCulture = ModMain.cLocale.ToLanguageTag();
                // The switch in VerifyCulture matches exact tags. A tag with extra subtags from
                // ToLanguageTag, such as a script subtag, falls to "en-GB".
                ModMain.cCulture = VerifyCulture(ModMain.cCulture);
                // Must run after VerifyCulture. The value it is given is then always one of the
                // switch results, so it has at least five characters and Substring(0, 2) cannot
                // throw.
                ModMain.codeLang = VerifyLang(ModMain.cCulture);
                // Compares the chosen language with the device's own language. They differ only
                // when VerifyCulture fell back to "en-GB" for a language outside its list.
                if (ModMain.codeLang != ModMain.cLocale.Language)
                {
                    conf.SetLocale(new Locale(ModMain.cCulture));   
                    Android.App.Application.Context.CreateConfigurationContext(conf);       // anche contesto anche se non posso usare piu string localizzate non ripristinabili
                    ModMain.cLocale = conf.Locales.Get(0);
                }
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CreateSpecificCulture(ModMain.cCulture);
                ModMain.cultInfo = CultureInfo.DefaultThreadCurrentCulture;
                ModMain.numbInfo = CultureInfo.DefaultThreadCurrentCulture.NumberFormat;
                // "en" covers both "en-US" and the "en-GB" fallback, so every unsupported device
                // language also gets BritUnits.
                if (ModMain.codeLang == "en")
                {
                    ModMain.BritUnits = true;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Looks up a string resource by its name at run time, for names known only as text.
        /// GetIdentifier returns 0 for an unknown name, GetString(0) then throws, and the catch
        /// turns that into null.
        /// </summary>
        public static string StringLoader(string aString)
        {
            try
            {
                var packageName = Android.App.Application.Context.PackageName;
                var resourceID = Android.App.Application.Context.Resources.GetIdentifier(aString, "string", packageName);
                return Android.App.Application.Context.Resources.GetString(resourceID);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the drawable resource id for a name. It gives 0 for a null name, for a name that
        /// is not found, or for any exception, so callers can test for 0 alone.
        /// </summary>
        public static int DrawableIdLoader(string aString)
        {
            try
            {
                if (aString == null)
                {
                    return 0;
                }
                var packageName = Android.App.Application.Context.PackageName;
                return Android.App.Application.Context.Resources.GetIdentifier(aString, "drawable", packageName);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Swaps the decimal mark in user text to match the current culture, using the currency
        /// separator of ModMain.cultInfo. For example, "3.5" becomes "3,5" under it-IT. Every
        /// occurrence is replaced, so "1.000.5" becomes "1,000,5". Cultures with any other
        /// separator get the text back unchanged, and cultInfo must have been set by SetGlobal
        /// first.
        /// </summary>
        public static string ConvertDecimal(string stringnum)
        {
            string tmpNum = stringnum;
            if (ModMain.cultInfo.NumberFormat.CurrencyDecimalSeparator == ",")
            {
                if (stringnum.Contains("."))
                {
                    tmpNum = stringnum.Replace(".", ",");
                }
            }
            else if (ModMain.cultInfo.NumberFormat.CurrencyDecimalSeparator == ".")
            {
                if (stringnum.Contains(","))
                {
                    tmpNum = stringnum.Replace(",", ".");
                }
            }
            return tmpNum;
        }
        /// <summary>
        /// Returns exactly len characters: it truncates, or pads on the right with spaces. "abc"
        /// with 5 gives "abc  ", and "abcdef" with 3 gives "abc". A null field or a negative len
        /// throws inside the try and yields an empty string.
        /// </summary>
        public static string GetStringWithLen(string myfield, int len)
        {
            try
            {
                if (myfield.Length >= len)
                {
                    return myfield.Substring(0, len);
                }
                else
                {
                    return (myfield + SpaceString(len - myfield.Length));
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Loads the saved settings into ModMain.myParametri and copies each one into its
        /// ModMain.M* field. If no saved object exists, or the load throws, defaults from Reset are
        /// used. computersetting stays true on those paths, so the defaults are written back once
        /// at the end.
        /// </summary>
        public static void Get_Data()
        {
            bool computersetting = true;
            ModMain.myParametri = new BoatParam();
            StorageHelper storageHelper = new StorageHelper();
            try
            {
                if (!storageHelper.GetFileObject<BoatState>("GraphicAltimeter", "Settings"))
                {
                    ModMain.myParametri.Reset();     // invece leggo di  default
                }
                else
                {
                    // Cleared before SetState. If SetState throws, the catch resets to defaults,
                    // but computersetting is already false, so those defaults are not saved.
                    computersetting = false;
                    ModMain.myParametri.SetState((BoatState)storageHelper.Data);
                }
            }
            catch (Exception)
            {
                ModMain.myParametri.Reset();     // invece leggo di  default
            }

            // An empty unit code is filled with the first letter of the localized metre name.
            // Unit_Convert, UnitDisplay and the other helpers compare only that first letter with
            // the first letters of localized names.
            if (ModMain.myParametri.m_initUnit == "")
                ModMain.myParametri.m_initUnit = Android.App.Application.Context.GetString(Resource.String.metro).Substring(0, 1);

            ModMain.MinitUnit = ModMain.myParametri.m_initUnit;

            if (ModMain.myParametri.m_InitDegree == "")
                ModMain.myParametri.m_InitDegree = Android.App.Application.Context.GetString(Resource.String.degmminsec_start).Substring(0, 1);

            ModMain.MInitDegree = ModMain.myParametri.m_InitDegree;

            if (ModMain.myParametri.m_initSpeed == "")
                ModMain.myParametri.m_initSpeed = Android.App.Application.Context.GetString(Resource.String.mpsec).Substring(0, 1);

            ModMain.MinitSpeed = ModMain.myParametri.m_initSpeed;

            ModMain.MinitGPSon = ModMain.myParametri.m_initGPSon;
            ModMain.MinitCentr = ModMain.myParametri.m_initCentr;
            ModMain.MinitVolume = ModMain.myParametri.m_initVolume;
            ModMain.MinitDistance = ModMain.myParametri.m_InitDistance;
            ModMain.MinitSonar = ModMain.myParametri.m_initSonar;

            // The sonar counter is kept per day. The stored date text is compared with today's
            // short date, with "/" replaced by "-". On any mismatch, including a different date
            // format after a culture change, the count restarts at 0 and today's date is stored.
            string mydatesonar = ModMain.myParametri.m_initDatSonar;
            string mytoday = DateTime.Today.ToShortDateString().Replace("/", "-");
            if (mydatesonar != mytoday)
            {
                ModMain.myParametri.m_initNumSonar = 0;
                ModMain.myParametri.m_initDatSonar = (DateTime.Today.ToShortDateString().Replace("/", "-"));
            }

            ModMain.MinitDatSonar = ModMain.myParametri.m_initDatSonar;
            ModMain.MinitNumSonar = ModMain.myParametri.m_initNumSonar;
            ModMain.MinitTemp = ModMain.myParametri.m_initTemp;

            // Saves only when defaults were used, so the first run writes a complete settings
            // file.
            if (computersetting) SaveData();
        }
        /// <summary>
        /// Copies the ModMain.M* fields back into myParametri and then stores its state.
        /// myParametri must already exist (Get_Data creates it), because this copying runs before
        /// the try. It returns false when the storage helper reports failure or throws.
        /// </summary>
        public static bool SaveData()
        {

            ModMain.myParametri.m_initUnit = ModMain.MinitUnit;
            ModMain.myParametri.m_InitDegree = ModMain.MInitDegree;
            ModMain.myParametri.m_initSpeed = ModMain.MinitSpeed;
            ModMain.myParametri.m_initGPSon = ModMain.MinitGPSon;
            ModMain.myParametri.m_initCentr = ModMain.MinitCentr;
            ModMain.myParametri.m_initDatSonar = ModMain.MinitDatSonar;
            ModMain.myParametri.m_initNumSonar = ModMain.MinitNumSonar;
            ModMain.myParametri.m_initVolume = ModMain.MinitVolume;
            ModMain.myParametri.m_InitDistance = ModMain.MinitDistance;
            ModMain.myParametri.m_initSonar = ModMain.MinitSonar;
            ModMain.myParametri.m_initTemp = ModMain.MinitTemp;
            try
            {
                BoatState configData = ModMain.myParametri.GetState();
                StorageHelper storageHelper = new StorageHelper();

                if (!storageHelper.SaveFileObject<BoatState>("GraphicAltimeter", "Settings", configData))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static string GetDeviceDensity(System.Runtime.Remoting.Contexts.Context context)
        {
            return "";
        }
        /// <summary>
        /// Used lazily by GeoDistance, which keeps the result in ModMain.ragmed as the radius for
        /// all later distances.
        /// </summary>
        public static double RagmedGPS(LatLng geopunto)
        {
            // WGS84 Ellipsoide
            double e2 = ((ModMain.ragmax * ModMain.ragmax) - (ModMain.ragmin * ModMain.ragmin)) / (ModMain.ragmax * ModMain.ragmax);
            // Radius from b / (1 - e² sin² lat), b the polar radius. At the equator this gives
            // b = 6356752 m, and it grows toward the poles.
            return ModMain.ragmin / (1 - e2 * Math.Pow(Math.Sin(geopunto.Latitude * Math.PI / 180), 2));
        }
        /// <summary>
        /// Spherical law of cosines scaled by ModMain.ragmed. When the two points are very close,
        /// the Acos argument can round to slightly above 1, so it is held at 1. Identical points
        /// return 0.
        /// </summary>
        public static double GeoDistance(LatLng geo1, LatLng geo2)
        {
            // Exact equality only. Points a tiny distance apart still go through Acos, where the
            // Math.Min clamp applies.
            if (geo1.Latitude == geo2.Latitude && geo1.Longitude == geo2.Longitude) {
                return 0;
            }
            // The radius is computed once from the first point of the first call. Later calls
            // reuse it whatever their latitude, until something sets ragmed back to NaN or 0.
            if (Double.IsNaN(ModMain.ragmed)|| ModMain.ragmed == 0) {
                    ModMain.ragmed = RagmedGPS(geo1);
            }
               
            // The result is the central angle in radians times the radius. For two equator points
            // 1° apart, the angle is about 0.01745 rad, so the distance is about 0.01745 × ragmed.
            double mdDistance = Math.Acos(Math.Min(1d, Math.Sin(Deg2rad(geo1.Latitude)) * Math.Sin(Deg2rad(geo2.Latitude))
                        + Math.Cos(Deg2rad(geo1.Latitude)) * Math.Cos(Deg2rad(geo2.Latitude))
                        * Math.Cos(Deg2rad(geo1.Longitude - geo2.Longitude)))) * ModMain.ragmed;
           
            return mdDistance;
        }
        /// <summary>
        /// Same formula and cached radius as the LatLng overload. The first point is converted to a
        /// LatLng only to compute the radius.
        /// </summary>
        public static double GeoDistance(PointLocation geo1, PointLocation geo2)
        {
            if (geo1.Latitude == geo2.Latitude && geo1.Longitude == geo2.Longitude) {
                return 0;
            }
            if (Double.IsNaN(ModMain.ragmed)|| ModMain.ragmed == 0) {
                    ModMain.ragmed = RagmedGPS(LoadPointLocation(geo1));
            }
            double mdDistance = Math.Acos(Math.Min(1d, Math.Sin(Deg2rad(geo1.Latitude)) * Math.Sin(Deg2rad(geo2.Latitude))
                        + Math.Cos(Deg2rad(geo1.Latitude)) * Math.Cos(Deg2rad(geo2.Latitude))
                        * Math.Cos(Deg2rad(geo1.Longitude - geo2.Longitude)))) * ModMain.ragmed;
            return mdDistance;
        }
        /// <summary>
        /// Wraps the points in LatLng and uses the LatLng overload. Altitude is ignored.
        /// </summary>
        public static double GeoAzimut(PointLocation geo1, PointLocation geo2)
        {
            var mygeo1 = new LatLng(geo1.Latitude, geo1.Longitude);
            var mygeo2 = new LatLng(geo2.Latitude, geo2.Longitude);
            return GeoAzimut(mygeo1, mygeo2);
        }
        /// <summary>
        /// Returns the initial bearing from geo1 to geo2 in radians, clockwise from north, mostly
        /// in [0, 2π). Identical points fall into the same-longitude case and give π.
        /// </summary>
        public static double GeoAzimut(LatLng geo1, LatLng geo2)
        {
            double result = 0;
            double mdRumb = 0;
            double Angolo = 0;

            double mglat1 = Deg2rad(geo1.Latitude);
            double mglat2 = Deg2rad(geo2.Latitude);
            // Adding π to both longitudes leaves their difference and their order unchanged, so
            // the comparisons and differences below are unaffected.
            double mlon1 = Deg2rad(geo1.Longitude) + Math.PI;
            double mlon2 = Deg2rad(geo2.Longitude) + Math.PI;
            // Same meridian: due north (0) when geo2 is farther north, otherwise due south (π).
            if ((mlon2 == mlon1))
            {
                if (mglat2 > mglat1)
                {
                    result = 0;
                }
                else
                {
                    result = Math.PI;
                }
            }
            else
            {
                // Nearly equal latitudes: east is π/2 and west is 3π/2. The tiny latitude
                // difference is subtracted from either value.
                if (Math.Abs(mglat2 - mglat1) < 0.0000001)
                {
                    if (mlon2 > mlon1)
                    {
                        result = Math.PI / 2 - (mglat2 - mglat1);
                    }
                    else
                    {
                        result = (Math.PI + Math.PI / 2) - (mglat2 - mglat1);
                    }
                }
                else
                {
                    // Angolo is the central angle between the points. The Asin below then gives
                    // the bearing only within [-π/2, π/2], measured from north.
                    Angolo = Math.Acos(Math.Sin(mglat2) * Math.Sin(mglat1) + Math.Cos(mglat2) * Math.Cos(mglat1) * Math.Cos(mlon2 - mlon1));
                    mdRumb = Math.Asin(Math.Cos(mglat2) * Math.Sin(mlon2 - mlon1) / Math.Sin(Angolo));
                    // Destinations to the south lie outside the Asin range, so the bearing is
                    // reflected to π - mdRumb, whichever way the longitude goes. For example, 0.5
                    // to the south-east becomes 2.64, and -0.5 to the south-west becomes 3.64.
                    if (mglat2 < mglat1 && mlon2 < mlon1)
                    {
                        mdRumb = Math.PI - mdRumb;
                    }
                    else if ((mglat2 < mglat1 && mlon2 > mlon1))
                    {
                        mdRumb = Math.PI - mdRumb;
                    }
                    result = mdRumb;
                }
                // Moves negative bearings into range. A north-westerly -0.5 becomes about 5.78.
                if (result < 0)
                {
                    result = result + 2 * Math.PI;
                }
            }
            return result;
        }
        /// <summary>
        /// Picks a map zoom level from a distance. Shorter distances zoom in further, with each
        /// step ending at the next threshold. For example, 500 falls below 660 and gives 16.
        /// Anything from 10,000,000 upward gives 2.
        /// </summary>
        public static int CalcoloZoom(double mydistance)
        {
            int i_zoom;
            if (mydistance < 33)         // 1-3
            {
                i_zoom = 20;            // 1.56 M/px
            }
            else if (mydistance < (66))      //3-7
            {
                i_zoom = 19;           // 3.13 M/px
            }
            else if (mydistance < (100))     //7-12
            {
                i_zoom = 18;           // 6.26 M/px
            }
            else if (mydistance < (330))     //12-16
            {
                i_zoom = 17;           // 12.52 M/px
            }
            else if (mydistance < (660))     //16-22
            {
                i_zoom = 16;           // 25.05 M/px
            }
            else if (mydistance < (1000))    //22-27
            {
                i_zoom = 15;          // 50.10 M/px
            }
            else if (mydistance < (3300))    //27-34
            {
                i_zoom = 14;          // 100.20 M/px
            }
            else if (mydistance < (6600))    //34-37
            {
                i_zoom = 13;
            }
            else if (mydistance < (10000))    //34-42
            {
                i_zoom = 12;
            }
            else if (mydistance < (33300))    //42-46
            {
                i_zoom = 11;
            }
            else if (mydistance < (66600))   //46-51
            {
                i_zoom = 10;
            }
            else if (mydistance < (100000))  //51-56
            {
                i_zoom = 9;
            }
            else if (mydistance < (333300))  //56-61
            {
                i_zoom = 8;
            }
            else if (mydistance < (666600))  // 61-66
            {
                i_zoom = 7;
            }
            else if (mydistance < (1000000))  //66-70
            {
                i_zoom = 6;
            }
            else if (mydistance < (3333300))  //70-75
            {
                i_zoom = 5;
            }
            else if (mydistance < (6666600))  //75-80
            {
                i_zoom = 4;
            }
            else if (mydistance < (10000000))     //oltre 84
            {
                i_zoom = 3;
            }
            else
            {
                i_zoom = 2;
            }
            return i_zoom;
        }
        /// <summary>
        /// Builds num spaces one at a time. Zero or a negative num gives an empty string.
        /// </summary>
        public static string SpaceString(int num)
        {
            int i;
            string mystring = string.Empty;
            for (i = 0; i < num; i++)
            {
                mystring = mystring + " ";
            }
            return mystring;
        }
        /// <summary>
        /// Maps a culture tag to one of the ten cultures the app supports. Regional variants go to
        /// one main culture: Swiss Italian to it-IT, Brazilian Portuguese to pt-PT, all listed
        /// Spanish ones and "gl-GA" to es-ES, and so on. Every other tag, including "en-GB" itself,
        /// returns "en-GB".
        /// </summary>
        public static string VerifyCulture(string native_cultur)
        {
            switch (native_cultur)
            {
                case "it-IT":
                case "de-DE":
                case "es-ES":
                case "fr-FR":
                case "ru-RU":
                case "pt-PT":
                case "ar-EG":
                case "zh-TW":
                case "zh-CN":
                case "en-US":
                    return native_cultur;
                case "it-CH":
                    return "it-IT";
                case "pt-BR":
                    return "pt-PT";
                case "fr-CA":
                case "fr-BE":
                case "fr-LU":
                case "fr-MC":
                case "fr-CH":
                    return "fr-FR";
                case "de-AT":
                case "de-LI":
                case "de-LU":
                case "de-CH":
                    return "de-DE";
                case "es-VE":
                case "es-BO":
                case "es-CL":
                case "es-CR":
                case "es-DO":
                case "es-SV":
                case "es-GT":
                case "es-AR":
                case "es-MX":
                case "es-CO":
                case "es-EC":
                case "es-NI":
                case "es-HN":
                case "es-PA":
                case "es-PY":
                case "es-PE":
                case "es-PR":
                case "es-UY":
                case "gl-GA":
                    return "es-ES";
                case "ar-DZ":
                case "ar-BH":
                case "ar-SA":
                case "ar-IQ":
                case "ar-JO":
                case "ar-KW":
                case "ar-LB":
                case "ar-LY":
                case "ar-OM":
                case "ar-QA":
                case "ar-SY":
                case "ar-TN":
                case "ar-AE":
                case "ar-YE":
                    return "ar-EG";
                case "zh-HK":
                case "zh-MO":
                case "zh-SG":
                    return "zh-TW";
                default:
                    return "en-GB";
            }
        }

        /// <summary>
        /// Keeps the two-letter language prefix when it is supported, otherwise "en". A string
        /// shorter than two characters makes Substring throw.
        /// </summary>
        public static string VerifyLang(string native_cultur)
        {
            string mylang = native_cultur.Substring(0, 2);
            switch (mylang)
            {
                case "it":
                case "de":
                case "pt":
                case "es":
                case "ru":
                case "fr":
                case "en":
                case "ar":
                case "zh":
                    return mylang;
                default:
                    return "en";
            }
        }
        /// <summary>
        /// Builds a toast XML document. The header is put in the first text element by replacing
        /// the word "header" in the template, and msg is added as a second text element under
        /// binding.
        /// </summary>
        public static void DisplayToastMessage(string msg, string header)
        {
            try
            {          // popup su orologio
                XmlDocument toastXml = new XmlDocument();
                string toastXmlTemplate = @"<toast activationType='foreground'>
                                            <visual>
                                                <binding template='ToastGeneric'>
                                                    <text>header</text>
                                                </binding>
                                           </visual>
                                </toast>";

                // Plain text replacement. A header holding XML markup characters can make LoadXml
                // throw, and the catch below silently ends the method.
                toastXmlTemplate = toastXmlTemplate.Replace("header", header);
                toastXml.LoadXml(toastXmlTemplate);

                XmlNode bindingNode = toastXml.SelectSingleNode("//binding");
                XmlElement textNode = toastXml.CreateElement("text");
                textNode.InnerText = msg;
                bindingNode.AppendChild(textNode);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Converts a speed to the unit chosen in ModMain.MinitSpeed and formats it. The unit is
        /// found by comparing first letters with the localized names, in the order of the checks,
        /// so the first match wins if two names share a letter. NaN or an unmatched code gives 0
        /// formatted. For example, 10 gives 36 under km/h and about 22.37 under the miglia branch.
        /// </summary>
        public static string Speed_Convert(double SpeedValue, string formato)
        {
            double mpSpeed = 0;
            if (!Double.IsNaN(SpeedValue))
            {
                if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.knots).Substring(0, 1))
                {
                    mpSpeed = (SpeedValue / 0.3048);
                }
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.mpsec).Substring(0, 1))
                {
                    mpSpeed = (SpeedValue);
                }
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.kmhh).Substring(0, 1))
                {
                    mpSpeed = (SpeedValue * 3.6);
                }
                else if (ModMain.MinitSpeed.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.miglia).Substring(0, 1))
                {
                    mpSpeed = (SpeedValue * (3.6 / 1.609344));
                }
            }
            return mpSpeed.ToString(formato);
        }
        /// <summary>
        /// Converts metres to the unit chosen in ModMain.MinitUnit and formats it. Anything that
        /// matches none of the codes, including metre, is left as metres. For example, 1852 gives 1
        /// under nautical miles, and 3 gives about 9.84 under feet. NaN gives 0 formatted.
        /// </summary>
        public static string Unit_Convert(double mdDistance, string formato)
        {
            double mpDistanza = 0;
            if (!Double.IsNaN(mdDistance))
            {
                if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.km).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 1000);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.feet).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 0.3048);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.yard).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 0.9144);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.miglia_marine).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 1852);
                }
                else
                {
                    mpDistanza = (mdDistance);
                }
            }
            return mpDistanza.ToString(formato);
        }
        /// <summary>
        /// Same conversion and matching as Unit_Convert, returned as a number instead of formatted
        /// text. NaN gives 0.
        /// </summary>
        public static double UnitUnConvert(double mdDistance)
        {
            double mpDistanza = 0;

            if (!Double.IsNaN(mdDistance))
            {
                if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.km).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 1000);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.feet).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 0.3048);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.yard).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 0.9144);
                }
                else if (ModMain.MinitUnit.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.miglia_marine).Substring(0, 1))
                {
                    mpDistanza = (mdDistance / 1852);
                }
                else
                {
                    mpDistanza = (mdDistance);
                }
            }
            return mpDistanza;
        }
        /// <summary>
        /// mdDegree is in decimal degrees. Only the decimal and sexagesimal branches append a
        /// degree sign. A NaN input gives an empty string.
        /// </summary>
        public static string DegreeConvert(double mdDegree, string formato)
        {
            int gradi = 0;
            int minuti = 0;
            double pdSecondi = 0;
            double am = 0;
            string result = string.Empty;

            if (!Double.IsNaN(mdDegree))
            {
                // Radians: 180° gives π.
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.radiant).Substring(0, 1))
                {
                    am = (mdDegree * (Math.PI / 180)); //RAD
                    result = am.ToString(formato);
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.grado_g).Substring(0, 1))
                {
                    // Gon: a right angle of 90° gives 100.
                    am = (mdDegree * (10d / 9d));//GON
                    result = am.ToString(formato);
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.gradominutisecondi).Substring(0, 1))
                {                                                                                           // sessagimale
                    // ToIntero truncates toward zero, and the minutes and seconds are taken as
                    // absolute values. For example, -12.5 gives -12° 30' 00.0", and -0.5 -0° 30'.
                    gradi = ToIntero(mdDegree);
                    am = (Math.Abs(((mdDegree - gradi) * 60)));
                    minuti = ToIntero(am);
                    pdSecondi = (Math.Abs(((am - minuti) * 60)));

                    // Seconds that would round to 60.0 are carried into minutes, and 60 minutes
                    // are carried into degrees. For example, 12.99999° gives 13° 0' 00.0".
                    if (pdSecondi >= 59.95)
                    {
                        minuti = minuti + 1;
                        pdSecondi = 0;
                    }
                    if (minuti == 60)
                    {
                        if (mdDegree > 0)
                        {
                            gradi = gradi + 1;
                        }
                        else
                        {
                            gradi = gradi - 1;
                        }
                        minuti = 0;
                    }
                    // An explicit minus is needed only when gradi is 0, because the integer 0
                    // prints no sign. For example, -0.5 would otherwise print as a positive value.
                    result = (mdDegree < 0 && gradi == 0 ? "-" : "") + gradi.ToString() + "° ";
                    result = result + minuti.ToString() + "' ";
                    result = result + pdSecondi.ToString("00.0") + "\"";
                    // Left-padding to 14 characters keeps the sexagesimal strings right-aligned in
                    // fixed-width displays.
                    result = result.PadLeft(14);
                }
                else
                {                                                         // decimale
                    am = mdDegree;
                    result = am.ToString(formato) + "°";
                }
            }
            return result;
        }
        /// <summary>
        /// Inverse of DegreeConvert: turns values typed in the current degree unit back into
        /// decimal degrees. mdMin and mdSec are used only for the degrees-minutes-seconds unit. NaN
        /// degrees give 0.
        /// </summary>
        public static double DegreeUnConvert(double mdDegree, double mdMin, double mdSec)   // arrivano in qualsiasi unita per addRota
        {
            double mpRotta = 0;
            if (!Double.IsNaN(mdDegree))
            {
                if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.radiant).Substring(0, 1))
                {
                    mpRotta = ((mdDegree * 180) / Math.PI); //RAD in gradi sessagesimali
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.grado_g).Substring(0, 1))
                {
                    mpRotta = (mdDegree * (9d / 10d));    //GON in grad sex   400/360
                }
                else if (ModMain.MInitDegree.Substring(0, 1) == Android.App.Application.Context.GetString(Resource.String.gradominutisecondi).Substring(0, 1))
                {                                                                                           // gms
                    // Minutes and seconds take the sign of the degrees: -12, 30, 0 gives -12.5.
                    // With degrees equal to 0 the result is always positive.
                    if (mdDegree >= 0)
                    {
                        mpRotta = mdDegree + (mdMin / 60) + (mdSec / 3600);      //gmss decdegree
                    }
                    else
                    {
                        mpRotta = mdDegree - (mdMin / 60) - (mdSec / 3600);
                    }
                }
                else
                {                                                         // decimale
                    mpRotta = mdDegree;
                }
            }
            return mpRotta;
        }
        /// <summary>
        /// Turns a stored one-letter unit code back into its full localized name. Codes are tested
        /// in a fixed order, and anything unmatched, including an empty code, shows as metre.
        /// </summary>
        public static string UnitDisplay(string initValue)    // scrivono parameters al load
        {
            if (initValue == Android.App.Application.Context.GetString(Resource.String.metro).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.metro);

            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.km).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.km);
            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.feet).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.feet);
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.yard).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.yard);
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.miglia_marine).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.miglia_marine);
            else
            {
                return Android.App.Application.Context.GetString(Resource.String.metro);
            }
        }
        /// <summary>
        /// Same lookup for speed codes. Anything unmatched shows as metres per second.
        /// </summary>
        public static string SpeedDisplay(string initValue)
        {
            if (initValue == Android.App.Application.Context.GetString(Resource.String.knots).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.knots);

            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.mpsec).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.mpsec);
            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.kmhh).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.kmhh);
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.miglia).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.miglia);
            else
            {
                return Android.App.Application.Context.GetString(Resource.String.mpsec);
            }
        }
        /// <summary>
        /// Same lookup for angle codes. Anything unmatched shows the degmminsec_start name, which
        /// Get_Data also uses as the default angle code.
        /// </summary>
        public static string DegrDisplay(string initValue)
        {
            if (initValue == Android.App.Application.Context.GetString(Resource.String.degmminsec_start).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.degmminsec_start);

            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.radiant).Substring(0, 1))
            {
                return Android.App.Application.Context.GetString(Resource.String.radiant);
            }
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.grado_g).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.grado_g);
            else if (initValue == Android.App.Application.Context.GetString(Resource.String.gradominutisecondi).Substring(0, 1))
                return Android.App.Application.Context.GetString(Resource.String.gradominutisecondi);
            else
            {
                return Android.App.Application.Context.GetString(Resource.String.degmminsec_start);
            }
        }
        /// <summary>
        /// Maps a direction in radians (0 to 2π, clockwise from north) to a 16-point compass label.
        /// The letters are the uppercased first letters of the localized north, east, south and
        /// west names.
        /// </summary>
        public static string WindDisplay(double initValue)
        {
            string E = Android.App.Application.Context.GetString(Resource.String.Est).Substring(0, 1).ToUpper();
            string N = Android.App.Application.Context.GetString(Resource.String.Nord).Substring(0, 1).ToUpper();
            string S = Android.App.Application.Context.GetString(Resource.String.Sud).Substring(0, 1).ToUpper();
            string O = Android.App.Application.Context.GetString(Resource.String.Ovest).Substring(0, 1).ToUpper();

            // Half a sector (π/16), so each label covers π/8 centred on its point. For example,
            // π/2 lies between 7 and 9 half-sectors and gives east. Values from 31 half-sectors
            // up, and negative values, give north.
            double d1 = Math.PI / 16;   // 11,25
            if (initValue < d1)
            {
                return N;
            }
            else if (initValue < (3 * d1))
            {
                return (N + N + E);
            }
            else if (initValue < (5 * d1))
            {
                return (N + E);
            }
            else if (initValue < (7 * d1))
            {
                return (E + N + E);
            }
            else if (initValue < (9 * d1))
            {
                return (E);
            }
            else if (initValue < (11 * d1))
            {
                return (E + S + E);
            }
            else if (initValue < (13 * d1))
            {
                return (S + E);
            }
            else if (initValue < (15 * d1))
            {
                return (S + S + E);
            }
            else if (initValue < (17 * d1))
            {
                return (S);
            }
            else if (initValue < (19 * d1))
            {
                return (S + S + O);
            }
            else if (initValue < (21 * d1))
            {
                return (S + O);
            }
            else if (initValue < (23 * d1))
            {
                return (O + S + O);
            }
            else if (initValue < (25 * d1))
            {
                return (O);
            }
            else if (initValue < (27 * d1))
            {
                return (O + N + O);
            }
            else if (initValue < (29 * d1))
            {
                return (N + O);
            }
            else if (initValue < (31 * d1))
            {
                return (N + N + O);
            }

            return (N);
        }

        /// <summary>
        /// Copies latitude, longitude and altitude from an Android Location into a PointLocation.
        /// </summary>
        public static PointLocation LoadLocation(Location loc)
        {
            return new PointLocation
            {
                Latitude = loc.Latitude,
                Longitude = loc.Longitude,
                Altitude = loc.Altitude
            };
        }
        /// <summary>
        /// Builds a map LatLng from a PointLocation. Altitude is dropped.
        /// </summary>
        public static LatLng LoadPointLocation(PointLocation loc)
        {
            return new LatLng(loc.Latitude, loc.Longitude);
        }
        /// <summary>
        /// Checks that text is a number made of digits, an optional leading minus, and "." or ","
        /// marks. If so, it puts the value in nrfloat and returns true. Empty or blank text returns
        /// true with 0. Any other character, including a minus anywhere after the first position,
        /// returns false.
        /// </summary>
        public static bool Enumerico(string testo, ref double nrfloat)
        {               // uscita nrfloat in formato impostazsione cultura ... ad esempio italiano con punto della dec usa la virgola
            NumberStyles bStyle;
            bool puntodecimale = false;
            CultureInfo provider = null;
            string smp = string.Empty;
            bool segnomenoflag = false;
            nrfloat = 0;
            bStyle = NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
            if (String.IsNullOrEmpty(testo.Trim()))
            { return true; }
            for (int i = 0; i < testo.Length; i++)
            {
                // The leading minus is replaced by "0", which keeps the length the loop runs over.
                // The sign is applied again at the end.
                if (i == 0 && testo.Substring(0, 1) == "-")
                {
                    segnomenoflag = true;
                    testo = "0" + testo.Substring(1, testo.Length - 1);
                }
                else if (testo.Substring(i, 1) == ".")
                {
                    // When both marks appear, the last one seen is taken as the decimal mark.
                    // "1.234,5" ends with ",", parses under it-IT and gives 1234.5. "1,234.5"
                    // parses under en-GB and gives the same value.
                    smp = ".";
                    puntodecimale = true;
                }
                else if (testo.Substring(i, 1) == ",")
                {
                    smp = ",";
                    puntodecimale = true;
                }
                else if (testo.Substring(i, 1).CompareTo("0") < 0 || testo.Substring(i, 1).CompareTo("9") > 0)
                {
                    return false;
                }
            }
            if (puntodecimale)
            {
                try
                {
                    if (smp == ".")
                    {
                        // en-GB reads "." as the decimal mark and "," as the thousands mark. it-IT
                        // reads them the other way round.
                        provider = new CultureInfo("en-GB");
                        nrfloat = Double.Parse(testo, bStyle, provider.NumberFormat);
                    }
                    else
                    {
                        provider = new CultureInfo("it-IT");
                        nrfloat = Double.Parse(testo, bStyle, provider.NumberFormat);
                    }
                }
                catch (Exception)
                {
                    // If parsing with the mark's own culture fails, the other culture is tried.
                    // Only when both fail does the method return false.
                    try
                    {
                        if (smp == ",")
                        {
                            provider = new CultureInfo("en-GB");
                            nrfloat = Double.Parse(testo, bStyle, provider.NumberFormat);
                        }
                        else
                        {
                            provider = new CultureInfo("it-IT");
                            nrfloat = Double.Parse(testo, bStyle, provider.NumberFormat);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }
            else { nrfloat = Double.Parse(testo); }
            if (segnomenoflag)
            {
                nrfloat = -nrfloat;
            }
            return true;
        }
        /// <summary>
        /// Degrees to radians: 180 gives π.
        /// </summary>
        public static double Deg2rad(double deg)
        {
            deg = deg * (Math.PI / 180); //RAD
            return deg;
        }
        /// <summary>
        /// Radians to degrees: π gives 180.
        /// </summary>
        public static double Rad2deg(double rad)
        {
            rad = rad / (Math.PI / 180);
            return rad;
        }
        /// <summary>
        /// Truncates toward zero. Convert.ToInt32 rounds to the nearest integer, with halves going
        /// to even, so a result that went past num is stepped back by one. 2.7 gives 3 and then 2,
        /// -2.7 gives -3 and then -2, and 2.5 gives 2 directly. Values outside the int range make
        /// Convert throw an OverflowException.
        /// </summary>
        public static int ToIntero(double num)
        {
            int comodo;
            comodo = Convert.ToInt32(num);
            if (comodo > 0 && comodo > num)
            {
                comodo = comodo - 1;
            }
            else if (comodo < 0 && comodo < num)
            {
                comodo = comodo + 1;
            }
            return comodo;
        }
    }
}
