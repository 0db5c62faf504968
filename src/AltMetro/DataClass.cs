/*
 * Holds a record marked for XML serialization with a page count, one title slot per page and four
 * unit strings, all sized when the record is constructed.
 */
using System;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using Android.Gms.Common;
using Android.Util;
using Android.Gms.Location;
using Java.Lang;
using System.Timers;


using System.Xml.Serialization;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using Android.Content.Res;
using Android.Hardware;

using static Android.Gms.Maps.GoogleMap;
using Java.IO;
using Java.Interop;
using Xamarin.InAppBilling;



namespace AltMetro
{
        [Serializable]
        [XmlRoot("DataClass")]
        class DataClass
        {
                public int NumPages { get; set; }

                public string[] Title { get; set; }

                public string[] UnitM { get; set; }

                public DataClass()
                {
                        NumPages = 3;
                        // Title takes its length from NumPages at this point, so it starts with
                        // three null entries; changing NumPages later does not resize the array.
                        Title = new string[NumPages];
                        UnitM = new string[4];
                }
        }





}
