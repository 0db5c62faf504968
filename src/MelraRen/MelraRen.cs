/*
 * Provides local storage, data records, a list adapter and web lookups for an Android app.
 * StorageHelper writes and reads objects as XML and as plain text under the app's local data
 * folder. It reports object-save failures through ErrStorage and hands back loaded objects through
 * Data instead of throwing. BoatParam keeps the current settings and copies them to and from the
 * serializable BoatState, while MemoryClass, RoutePoints and PointLocation form the route data.
 * The three web lookup classes build a query, send it through an async void request and parse the
 * XML reply, returning results only by setting ModMain fields and flags.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using System.Net;
using System.Threading.Tasks;
using AltMetro;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System.Collections.ObjectModel;






namespace MelraRen
{
		/// <summary>
		/// ErrStorage is assigned only inside catch blocks and never cleared, so after a successful
		/// call it may still hold the message from an earlier failure.
		/// </summary>
		internal class StorageHelper
		{

				public string ReaderText { get; set; }

				public string ErrStorage { get; set; }

				/// <summary>
				/// Typed as object, so callers cast it to the same T they passed to GetFileObject;
				/// each load resets it to default(T) first.
				/// </summary>
				public object Data { get; set; }

				/// <summary>
				/// Save a file filed to the application folder 
				/// </summary>
				/// <param name="filedir">Local folder within the application</param>
				/// <param name="filename">file Name</param>
				/// <param name="objectToSave">generic Type Class name</param>
				/// <returns>true  if data saved correctly, otherwise false</returns>
				public bool SaveFileObject<T>(string filedir, string filename, T objectToSave)
				{
						// Files go into the subfolder filedir of LocalApplicationData, which is
						// created on demand; any exception ends in a false return with its message
						// in ErrStorage.
						try {
								string folder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filedir);
								string filepath = System.IO.Path.Combine(folder, filename);

								if (!System.IO.Directory.Exists(folder)) {
										System.IO.Directory.CreateDirectory(folder);
								}
								// File.OpenWrite does not truncate an existing file, so the old
								// file is removed first; otherwise a shorter XML text would leave
								// old bytes after the new root element.
								if (System.IO.File.Exists(filepath)) {
										System.IO.File.Delete(filepath);
								}

								// Building the serializer throws for types XmlSerializer cannot
								// handle, and that exception is caught below like the others.
								XmlSerializer serializer = new XmlSerializer(typeof(T));
								using (System.IO.Stream writer = System.IO.File.OpenWrite(filepath)) {
										serializer.Serialize(writer, objectToSave);
										writer.Close();
								}
								return (true);
						} catch (Exception ex) {
								ErrStorage = ex.Message;
								return (false);
						}
				}

				/// <summary>
				/// Unlike SaveFileObject this returns no result, so after awaiting, callers learn
				/// of a failure only by reading ErrStorage.
				/// </summary>
				public async Task SaveFileObjectAsync<T>(string filedir, string filename, T objectToSave)
				{
						try {
								string folder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filedir);
								string filepath = System.IO.Path.Combine(folder, filename);

								if (!System.IO.Directory.Exists(folder)) {
										System.IO.Directory.CreateDirectory(folder);
								}

								// A failed delete is recorded but does not stop the save, because
								// the writer below overwrites an existing file.
								try {
										if (System.IO.File.Exists(filepath)) {
												System.IO.File.Delete(filepath);
										}
								} catch (Exception ex) {
										ErrStorage = ex.Message;
								}

								// The XML is built in memory first; StringWriter reports UTF-16,
								// so the declaration reads utf-16, which matches the
								// Encoding.Unicode writer below.
								XmlSerializer serializer = new XmlSerializer(typeof(T));
								StringWriter writer = new StringWriter();
								serializer.Serialize(writer, objectToSave);
								string textstream = writer.ToString();

								// Passing false for append truncates any existing file, and
								// Encoding.Unicode writes a byte order mark that XmlSerializer
								// uses when reading the file back.
								using (StreamWriter sw = new StreamWriter(filepath, false, Encoding.Unicode)) {
										await sw.WriteAsync(textstream);
										sw.Close();
								}
						} catch (Exception ex) {
								ErrStorage = ex.Message;
						}
				}

				/// <summary>
				/// Reads a file written by SaveFileObject or SaveFileObjectAsync under filedir. It
				/// returns false without touching ErrStorage when the file is missing, and false
				/// with ErrStorage set when deserialization fails.
				/// </summary>
				public bool GetFileObject<T>(string filedir, string filename)
				{
						// Cleared first so that Data never holds an object from a previous load
						// after a false return.
						Data = default(T);
						// The three-part Combine yields the same path that SaveFileObject builds
						// from folder and filename.
						string fileToLoad = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filedir, filename);

						if (System.IO.File.Exists(fileToLoad)) {
								XmlSerializer reader = new XmlSerializer(typeof(T));
								Stream readerfile = new FileStream(fileToLoad, FileMode.Open, FileAccess.Read, FileShare.Read);

								try {
										Data = (T)reader.Deserialize(readerfile);
										readerfile.Close();
										return (true);
								} catch (Exception ex) {
										// StreamToString rewinds the stream and disposes it
										// through its reader, so the Close that follows acts on an
										// already disposed stream and has no further effect.
										StreamToString(readerfile);
										readerfile.Close();
										ErrStorage = ex.Message;
										return (false);
								}
						}
						return (false);
				}



				/// <summary>
				/// Save simple data text to a file into app folder
				/// </summary>
				/// <param name="filename">file Name</param>
				/// <param name="text">data to save</param>
				public void SaveTextFile(string filename, string text)
				{
						// Text files sit directly in LocalApplicationData with no subfolder, so
						// they do not share a location with objects saved under a filedir.
						string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
						if (System.IO.File.Exists(path)) {
								System.IO.File.Delete(path);
						}

						System.IO.File.WriteAllText(path, text);
				}


				/// <summary>
				/// Load simple data text from a file
				/// </summary>
				/// <param name="filename">file Name</param>
				/// <returns>text data, otherwise null if failed</returns>
				public string LoadTextFile(string filename)
				{
						// A missing file gives null instead of an exception, while an existing
						// empty file gives an empty string.
						string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
						if (System.IO.File.Exists(path)) {
								string text = System.IO.File.ReadAllText(path);
								return text;
						}
						return null;
				}


				/// <summary>
				/// Asynchronous saving of text data
				/// </summary>
				/// <param name="filename">file Name</param>
				/// <param name="text">data to save</param>
				/// <returns></returns>
				public async Task SaveTextAsync(string filename, string text)
				{
						// Exceptions are not caught here, unlike in the object save methods, so
						// they reach the awaiting caller.
						string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
						if (System.IO.File.Exists(path)) {
								System.IO.File.Delete(path);
						}
						using (StreamWriter sw = System.IO.File.CreateText(path)) {
								await sw.WriteAsync(text);
						}
				}

				/// <summary>
				///  Asynchronous loading of text data
				/// </summary>
				/// <param name="filename">file Nname</param>
				/// <returns>a task to text data type string</returns>
				public async Task<string> LoadTextAsync(string filename)
				{
						// The await sits inside the using block, so the reader is disposed only
						// after the whole text has been read.
						string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
						if (File.Exists(path)) {
								using (StreamReader sr = File.OpenText(path)) {
										return await sr.ReadToEndAsync();
								}
						}
						else {
								return null;
						}
				}


				/// <summary>
				/// Confirms the existence of a file
				/// </summary>
				/// <param name="filename">file Name</param>
				/// <returns>true or false</returns>
				public bool FileExists(string filename)
				{
						// Checks the same folder that the text methods use, not a filedir
						// subfolder.
						string path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
						return File.Exists(path);
				}


				/// <summary>
				/// Create path
				/// </summary>
				/// <param name="filename">file Name</param>
				/// <returns>path</returns>
				public string CreatePathFile(string filename)
				{
						return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), filename);
				}


				/// <summary>
				/// Convert string from stream
				/// </summary>
				/// <param name="stream"></param>
				/// <returns>string</returns>
				public string StreamToString(Stream stream)
				{
						// Requires a seekable stream. The reader disposes the stream on exit, so
						// the caller cannot use it afterwards. The text is decoded as UTF-8 unless
						// the reader detects a byte order mark.
						stream.Position = 0;
						using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
								return reader.ReadToEnd();
						}
				}


				/// <summary>
				/// Convert class to string type
				/// </summary>
				/// <typeparam name="T">class name</typeparam>
				/// <param name="myClass">name of variabile class</param>
				/// <returns>string or null if error</returns>
				public string StringSerializeClass<T>(T myClass)
				{
						// Returns the XML as a string with a utf-16 declaration, or null on any
						// failure, including a type that XmlSerializer cannot handle.
						try {
								XmlSerializer serializer = new XmlSerializer(typeof(T));
								StringWriter writer = new StringWriter();
								serializer.Serialize(writer, myClass);
								return writer.ToString();
						} catch (Exception) {
								return null;
						}
				}

		}














		[Serializable]
		[XmlRoot("ChartAttrs")]
		public class ChartAttrClass
		{

				public int InizChart { get; set; }

				public int FineChart { get; set; }

				public int XdimChart { get; set; }

				public int YdimChart { get; set; }

				public double[] Valstep { get; set; }

				public double[] Elvunit { get; set; }

				public PointLocation[] PointChart { get; set; }

				public double[] Trustep { get; set; }

				public double[] Truunit { get; set; }

				public PointLocation[] Point_True { get; set; }


				public string InitUnit { get; set; }

				public bool Truechart { get; set; }

				public bool Dublchart { get; set; }

				public int TotalnrPoint { get; set; }

				public int StepNrPoints { get; set; }

				public double ElevPoint { get; set; }

				public double Disttot { get; set; }

				public double Max_alt { get; set; }

				public double Min_alt { get; set; }

				public bool SetKlm { get; set; }

				public string[] UnitM { get; set; }

				public ChartAttrClass()
				{
						// Only Valstep, Elvunit, PointChart and UnitM get arrays here; Trustep,
						// Truunit and Point_True stay null until assigned, so code reading them
						// must check for null.
						Valstep = new double[0];
						Elvunit = new double[0];
						PointChart = new PointLocation[0];
						// UnitM starts with four null entries, the same size as UnitM in
						// DataClass.
						UnitM = new string[4];

				}
		}



		public class TableItem
		{

				public string Heading { get; set; }

				public string SubHeading { get; set; }

				public int ImageResourceId { get; set; }

		}

		public class ViewScreenAdapter : BaseAdapter<TableItem>
		{

				List<TableItem> items;
				Activity context;

				/// <summary>
				/// Keeps a reference to the caller's list, so Count and the indexer follow later
				/// changes to that list.
				/// </summary>
				public ViewScreenAdapter(Activity context, List<TableItem> items)
				{
						this.context = context;
						this.items = items;
				}

				public override long GetItemId(int position)
				{
						// Row ids are simply positions, so an id changes whenever items are
						// inserted or removed before it.
						return position;
				}

				public override TableItem this[int position] {
						get { return items[position]; }
				}

				public override int Count {
						get { return items.Count; }
				}

				public override View GetView(int position, View convertView, ViewGroup parent)
				{
						TableItem item = items[position];
						View view = convertView;

						if (view == null) // no view to re-use, create new
								view = context.LayoutInflater.Inflate(Resource.Layout.CustomView, null);

						// Every row layout must contain Text1, Text2 and imageView1; a recycled
						// view has all three overwritten, so nothing from its previous item
						// remains.
						view.FindViewById<TextView>(Resource.Id.Text1).Text = item.Heading;
						view.FindViewById<TextView>(Resource.Id.Text2).Text = item.SubHeading;
						view.FindViewById<ImageView>(Resource.Id.imageView1).SetImageResource(item.ImageResourceId);

						return view;
				}
		}



		/// <summary>
		/// state variables to store value
		/// </summary>
		[Serializable]
		[XmlRoot("BoatState")]
		public class BoatState
		{

				/// <summary>
				/// Plain settable copy of the twelve BoatParam values; GetState and SetState map
				/// them one to one.
				/// </summary>
				public string InitUnit { get; set; }

				public string InitDegree { get; set; }

				public string InitSpeed { get; set; }

				public bool InitStarted { get; set; }

				public double InitVolume { get; set; }

				public double InitDistance { get; set; }

				public bool InitSonar { get; set; }

				public int InitNumSonar { get; set; }

				public string InitDatSonar { get; set; }

				public bool InitGPSon { get; set; }

				public bool InitCentr { get; set; }

				public bool InitTemp { get; set; }
		}





		/// <summary>
		/// Values are read through get-only properties backed by public fields, so they change only
		/// through those fields, Reset or SetState.
		/// </summary>
		public class BoatParam : INotifyPropertyChanged
		{
				public event PropertyChangedEventHandler PropertyChanged;

				void NotifyPropertyChanged(string propertyName)
				{
						if (PropertyChanged != null)
								PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}

				public string m_initUnit;
				public string m_InitDegree;
				public string m_initSpeed;
				public bool m_initStarted;
				public double m_initVolume;
				public double m_InitDistance;
				public bool m_initSonar;
				public int m_initNumSonar;
				public string m_initDatSonar;
				public bool m_initGPSon;
				public bool m_initCentr;
				public bool m_initTemp;


				public string InitUnit {
						get { return m_initUnit; }
				}

				public string InitDegree {
						get { return m_InitDegree; }
				}

				public string InitSpeed {
						get { return m_initSpeed; }
				}

				public bool InitStarted {
						get { return m_initStarted; }
				}

				public double InitVolume {
						get { return m_initVolume; }

				}

				public double InitDistance {
						get { return m_InitDistance; }
				}

				public bool InitSonar {
						get { return m_initSonar; }
				}

				public int InitNumSonar {
						get { return m_initNumSonar; }
				}

				public string InitDatSonar {
						get { return m_initDatSonar; }
				}

				public bool InitGPSon {
						get { return m_initGPSon; }
				}

				public bool InitCentr {
						get { return m_initCentr; }
				}

				public bool InitTemp {
						get { return m_initTemp; }
				}


				/// <summary>
				/// Picks unit letters from ModMain.BritUnits: true gives "f" and "F", false gives
				/// "m" and "M", and InitTemp copies the same flag. The other values are fixed
				/// defaults, and InitStarted goes back to false.
				/// </summary>
				public void Reset()
				{
						if (ModMain.BritUnits) {
								m_initUnit = "f";
								m_initSpeed = "F";
						}
						else {
								m_initUnit = "m";
								m_initSpeed = "M";
						}
						m_InitDegree = "d";
						m_initStarted = false;
						m_initVolume = 1;
						m_InitDistance = 5;
						m_initSonar = true;
						m_initNumSonar = 0;
						// Uses the current culture's short date with each slash turned into a
						// hyphen; a culture that uses other separators keeps them unchanged.
						m_initDatSonar = DateTime.Now.ToShortDateString().Replace("/", "-");
						m_initGPSon = true;
						m_initCentr = false;
						m_initTemp = ModMain.BritUnits;
				}



				public BoatParam()
				{
						// After Reset, InitStarted is forced to true, so a fresh instance differs
						// from a reset one only in that flag.
						Reset();
						m_initStarted = true;
				}


				public BoatState GetState()
				{
						// Copies all twelve values into a new BoatState, so later changes to this
						// object do not alter the returned snapshot.
						return new BoatState() {
								InitUnit = m_initUnit,
								InitDegree = m_InitDegree,
								InitSpeed = m_initSpeed,
								InitStarted = m_initStarted,
								InitVolume = this.InitVolume,
								InitDistance = m_InitDistance,
								InitSonar = this.InitSonar,
								InitNumSonar = this.InitNumSonar,
								InitDatSonar = this.InitDatSonar,
								InitGPSon = m_initGPSon,
								InitCentr = m_initCentr,
								InitTemp = m_initTemp,
						};
				}

				public void SetState(BoatState state)
				{
						// Overwrites every value, InitStarted included, from the snapshot; a null
						// state throws at this first read, before any field has changed.
						m_initUnit = state.InitUnit;
						m_InitDegree = state.InitDegree;
						m_initSpeed = state.InitSpeed;
						m_initStarted = state.InitStarted;
						m_initVolume = state.InitVolume;
						m_InitDistance = state.InitDistance;
						m_initSonar = state.InitSonar;
						m_initNumSonar = state.InitNumSonar;
						m_initDatSonar = state.InitDatSonar;

						m_initGPSon = state.InitGPSon;
						m_initCentr = state.InitCentr;
						m_initTemp = state.InitTemp;
				}
		}





		class MultiElevations
		{
				public string error_msg;

				public string googleKey = "&key=YOUR_GOOGLE_API_KEY";
				public string elevationRq = "https://maps.googleapis.com/maps/api/elevation/xml?";
				public MultiElevations()
				{
						// Creating an instance clears both flags to mark a pending request; only
						// getWebElevation and ReadStreamBack set them again.
						ModMain.ElevationsLoaded = false;
						ModMain.ElevationsLoadKo = false;
				}



				/// <summary>
				/// Takes points iniPoint through endPoint inclusive and stops early at the first
				/// null entry; endPoint must stay inside the array unless a null comes first.
				/// </summary>
				public void getPartOfElevations(PointLocation[] geopunto, int iniPoint, int endPoint)
				{
						int ind = iniPoint;
						string locations = string.Empty;
						string elevationRqt = string.Empty;

						while (ind <= endPoint) {
								if (geopunto[ind] == null)
										break;

								// Six decimals, with any comma turned into a dot, keep the query
								// in the format the service reads whatever the culture; for
								// example, 45.1 under a comma culture becomes 45.100000.
								string sLat = geopunto[ind].Latitude.ToString("0.000000").Replace(",", ".");
								string sLng = geopunto[ind].Longitude.ToString("0.000000").Replace(",", ".");

								// A separator is added only once a coordinate is already present,
								// giving a,b|c,d with no leading pipe.
								if (!string.IsNullOrEmpty(locations.Trim())) {
										locations += "|";
								}
								locations = locations + sLat + "," + sLng;
								ind = ind + 1;
						}

						// If the first point is null, locations stays empty and the request
						// carries no coordinates.
						elevationRqt = elevationRq + "locations=" + locations + googleKey;
						// Returns at once, before the reply arrives; the elevations are stored
						// starting at ModMain.ElevationPointInd, not at iniPoint, so the caller
						// must keep the two aligned.
						getWebElevation(elevationRqt);
				}

				/// <summary>
				/// Asks the service for the given number of samples along the segment from
				/// geopunto1 to geopunto2, with the same reply handling as getPartOfElevations.
				/// </summary>
				public void getPathElevations(PointLocation geopunto1, PointLocation geopunto2, int points)
				{
						string sLat1 = string.Empty;
						string sLng1 = string.Empty;
						string sLat2 = string.Empty;
						string sLng2 = string.Empty;

						string elevationRqt = string.Empty;

						sLat1 = geopunto1.Latitude.ToString("0.000000").Replace(",", ".");
						sLng1 = geopunto1.Longitude.ToString("0.000000").Replace(",", ".");
						sLat2 = geopunto2.Latitude.ToString("0.000000").Replace(",", ".");
						sLng2 = geopunto2.Longitude.ToString("0.000000").Replace(",", ".");

						//----------result strinf elevation------------
						elevationRqt = elevationRq + "path=" + sLat1 + "," + sLng1 + "|" + sLat2 + "," + sLng2 + "&samples=" + points.ToString()
						+ googleKey;


						getWebElevation(elevationRqt);
				}


				/// <summary>
				/// Because the method is async void, the caller can neither await it nor catch its
				/// errors, so every failure here becomes ElevationsLoadKo.
				/// </summary>
				public async void getWebElevation(string weburl)
				{
						try {
								WebResponse result = await WebRequest.Create(weburl).GetResponseAsync();
								StreamReader reader = new StreamReader(result.GetResponseStream());
								ReadStreamBack(reader);
								reader.Close();
								result.Close();
						} catch (WebException) {
								ModMain.ElevationsLoadKo = true;
						} catch (Exception) {
								ModMain.ElevationsLoadKo = true;
						}
				}


				private void ReadStreamBack(System.IO.StreamReader streamResult)
				{
						double ddElev;
						double resu;
						// Writing starts at ModMain.ElevationPointInd, and each result fills the
						// next ElevationPointG entry, which must already exist.
						int nrPtT = ModMain.ElevationPointInd;

						try {
								XmlReader xmlReader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

								xmlReader.ReadToFollowing("status");
								string status1 = xmlReader.ReadElementContentAsString();
								// Any status other than OK, or a missing status element that makes
								// the read throw, ends in ElevationsLoadKo.
								if (status1 == "OK") {
										while (!xmlReader.EOF) {
												// The loop ends when no further result element
												// follows, so one elevation is stored for each
												// result element.
												xmlReader.ReadToFollowing("result");
												if (xmlReader.EOF)
														break;

												xmlReader.ReadToFollowing("elevation");
												string svalue = xmlReader.ReadElementContentAsString();
												resu = 0;
												// A value that ModUtil.Enumerico rejects is stored
												// as zero rather than skipped, so the stored entries
												// stay in request order.
												if (ModUtil.Enumerico(svalue, ref resu)) {
														ddElev = resu;
												}
												else {
														ddElev = 0;
												}
												ModMain.ElevationPointG[nrPtT].Altitude = ddElev;


												nrPtT += 1;
										}
										// nrPtT is the index after the last result, not a count.
										// Starting at 10 with 5 results gives ElevationNrPoints
										// 15, and MinitNumSonar grows by the 5 results.
										ModMain.ElevationNrPoints = nrPtT;
										ModMain.MinitNumSonar = ModMain.MinitNumSonar + nrPtT - ModMain.ElevationPointInd;
										// Set only after every result has been stored and the
										// counters updated.
										ModMain.ElevationsLoaded = true;
								}
								else {

										ModMain.ElevationsLoadKo = true;
								}

						} catch (FormatException expt) {
								ModMain.ElevationsLoadKo = true;
								error_msg = expt.Message;
						} catch (WebException expt) {
								ModMain.ElevationsLoadKo = true;
								error_msg = expt.Message;
						} catch (Exception expt) {
								ModMain.ElevationsLoadKo = true;
								error_msg = expt.Message;
						}
				}



		}

		/// <summary>
		/// get altitude for single GPS point value
		/// </summary>
		public class SingleElevation
		{

				public string error_msg;
				public bool MarkerPosition = false;

				public string googleKey = "&key=YOUR_GOOGLE_API_KEY";
				public string elevationRq = "https://maps.googleapis.com/maps/api/elevation/xml?locations=";
				public SingleElevation()
				{
						// Clearing the three flags marks the request as pending;
						// ModMain.markerAltitude keeps the value the caller set, and it later
						// decides which success flag is raised.
						ModMain.ElevtPointLoaded = false;
						ModMain.ElevtPointLoadKo = false;
						ModMain.markerAltitudeLoaded = false;
				}

				public void getElevation(PointLocation geopunto)
				{
						// Default ToString gives the culture's full precision, and swapping commas
						// for dots keeps a dot as the decimal separator in the query.
						string xLat = geopunto.Latitude.ToString();
						string xLng = geopunto.Longitude.ToString();
						string sLat = string.Empty;
						string sLng = string.Empty;

						string elevationRqt = string.Empty;


						sLat = xLat.Replace(",", ".");
						sLng = xLng.Replace(",", ".");

						elevationRqt = elevationRq + sLat + "," + sLng + googleKey;

						getWebElevation(elevationRqt);
				}

				/// <summary>
				/// On failure, ModMain.markerAltitude is cleared as well as ElevtPointLoadKo being
				/// set.
				/// </summary>
				public async void getWebElevation(string weburl)
				{
						try {
								WebResponse result = await WebRequest.Create(weburl).GetResponseAsync();
								StreamReader reader = new StreamReader(result.GetResponseStream());
								ReadStreamBack(reader);
								reader.Close();
								result.Close();
						} catch (WebException) {
								ModMain.ElevtPointLoadKo = true;
								if (ModMain.markerAltitude) {
										ModMain.markerAltitude = false;

								}
						} catch (Exception) {
								ModMain.ElevtPointLoadKo = true;
								if (ModMain.markerAltitude) {
										ModMain.markerAltitude = false;

								}
						}
				}


				private void ReadStreamBack(System.IO.StreamReader streamResult)
				{
						double resu;
						try {
								XmlReader xmlReader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

								xmlReader.ReadToFollowing("status");
								string status1 = xmlReader.ReadElementContentAsString();
								// On OK only the first elevation element is read;
								// ModMain.ElevationPosition receives its value, or zero when
								// ModUtil.Enumerico rejects it.
								if (status1 == "OK") {
										xmlReader.ReadToFollowing("elevation");
										string sValue = xmlReader.ReadElementContentAsString();

										resu = 0;
										if (ModUtil.Enumerico(sValue, ref resu)) {
												ModMain.ElevationPosition = resu;
										}
										else {
												ModMain.ElevationPosition = 0;
										}
										// Exactly one success flag is raised: markerAltitudeLoaded
										// when markerAltitude is true, otherwise ElevtPointLoaded.
										if (ModMain.markerAltitude) {
												ModMain.markerAltitudeLoaded = true;
										}
										else {
												ModMain.ElevtPointLoaded = true;
										}

								}
								else {

										ModMain.ElevtPointLoadKo = true;
								}
						} catch (FormatException expt) {
								if (ModMain.markerAltitude) {
										ModMain.markerAltitude = false;

								}
								ModMain.ElevtPointLoadKo = true;
								error_msg = expt.Message;
						} catch (WebException expt) {
								if (ModMain.markerAltitude) {
										ModMain.markerAltitude = false;

								}
								ModMain.ElevtPointLoadKo = true;
								error_msg = expt.Message;
						} catch (Exception expt) {
								// This general catch sets ElevtPointLoadKo but leaves
								// markerAltitude as it was.
								ModMain.ElevtPointLoadKo = true;
								error_msg = expt.Message;
						}

				}


		}

		/// <summary>
		/// Fetches the magnetic declination for ModMain.geoPointP from the geomagnetic web
		/// calculator; success is signalled only by RequestOk, and failures only by error_msg.
		/// </summary>
		public class NordMagnetico
		{
				public string error_msg;
				public bool RequestOk { get; set; }

				string stringRq = "https://www.ngdc.noaa.gov/geomag-web/calculators/calculateDeclination?";
				string StringFm = "&resultFormat=xml";
				string StringDt = "";
				string StringLc = "";

				public NordMagnetico()
				{
						RequestOk = false;
				}

				public void GetNorthMagnetic()
				{
						string declinationRqt = null;
						// Four decimals, with commas turned into dots below, whatever the culture.
						string xlat = ModMain.geoPointP.Latitude.ToString("0.0000");
						string xlng = ModMain.geoPointP.Longitude.ToString("0.0000");
						string sLat = xlat.Replace(",", ".");
						string sLng = xlng.Replace(",", ".");

						// Reset before sending, so a true value left from an earlier request
						// cannot be read while this one is pending.
						RequestOk = false;
						StringLc = "lat1=" + sLat + "&lon1=" + sLng;
						// Uses today's local date, with month and day padded to two digits.
						StringDt = "&startYear=" + DateTime.Now.Year.ToString() + "&startMonth=" + DateTime.Now.Month.ToString("00")
								+ "&startDay=" + DateTime.Now.Day.ToString("00");
						declinationRqt = stringRq + StringLc + StringDt + StringFm;

						GetWebNorth(declinationRqt);
				}

				/// <summary>
				/// Failures here only set error_msg, and RequestOk stays false.
				/// </summary>
				public async void GetWebNorth(string weburl)
				{
						try {
								WebResponse result = await WebRequest.Create(weburl).GetResponseAsync();
								StreamReader reader = new StreamReader(result.GetResponseStream());
								ReadStreamBack(reader);
								reader.Close();
								result.Close();
						} catch (IOException ex) {
								error_msg = ex.Message;
						} catch (Exception ex) {
								error_msg = ex.Message;
						}
				}


				private void ReadStreamBack(System.IO.StreamReader streamResult)
				{
						string resu = string.Empty;
						try {
								XmlReader xmlReader = XmlReader.Create(new StringReader(streamResult.ReadToEnd()));

								// Takes the first declination element; if none is found the read
								// throws, and RequestOk stays false.
								xmlReader.ReadToFollowing("declination");
								resu = xmlReader.ReadElementContentAsString();
								if (ModMain.numbInfo.CurrencyDecimalSeparator == ",") {
										ModMain.magnDecl = ModUtil.Deg2rad(System.Convert.ToDouble(resu.Replace(".", ",")));
								}
								else {
										ModMain.magnDecl = ModUtil.Deg2rad(System.Convert.ToDouble(resu));
								}

								// Set only after magnDecl has been written, so a true value always
								// comes with a parsed declination.
								RequestOk = true;
						} catch (FormatException expt) {
								error_msg = expt.Message;
						} catch (WebException expt) {
								error_msg = expt.Message;
						} catch (Exception expt) {
								error_msg = expt.Message;
						}
				}


		}







		/// <summary>
		/// Route Point Location
		/// </summary>
		public class PointLocation
		{
				/// <summary>
				/// The parameterless constructor lets XmlSerializer create points when reading
				/// saved routes.
				/// </summary>
				public PointLocation()
				{
				}

				public PointLocation(double Latitude, double Longitude, double Altitude)
				{
						this.Latitude = Latitude;
						this.Longitude = Longitude;
						this.Altitude = Altitude;
				}
				public double Latitude { get; set; }
				public double Longitude { get; set; }

				public double Altitude { get; set; }


				public override string ToString()
				{

						// Joins the three values with commas, each formatted with the current
						// culture.
						return Latitude.ToString() + "," + Longitude.ToString() + "," + Altitude.ToString();
				}
		}



		/// <summary>
		/// RoutePoints Name & Notes
		/// </summary>
		public class ItemList
		{

				public string NameRoute { get; set; }

				public string NoteRoute { get; set; }

				public bool OnRealRoute { get; set; }

				public ItemList()
				{
						// Both strings start empty rather than null.
						OnRealRoute = false;
						NameRoute = string.Empty;
						NoteRoute = string.Empty;
				}
		}


		/// <summary>
		/// for serialization of the RoutePoints collection
		/// </summary>
		[Serializable]
		[XmlRoot("ArrayOfRoutePoints")]
		public class MemoryClass
		{
				public ObservableCollection<RoutePoints> MemoryList { get; set; }

				public MemoryClass()
				{
						// Created here so that a new MemoryClass can take routes at once; each
						// RoutePoints is written as one element of this collection.
						MemoryList = new ObservableCollection<RoutePoints>();
				}

		}


		/// <summary>
		/// RoutePoints is the collection of PointLocation
		/// </summary>
		[Serializable]
		[XmlRoot("RoutePoints")]
		public class RoutePoints : INotifyPropertyChanged
		{
				/// <summary>
				/// Implement the INotifyPropertyChanged interfaces
				/// </summary>
				public event PropertyChangedEventHandler PropertyChanged;

				void NotifyPropertyChanged(string propertyName)
				{
						if (PropertyChanged != null)
								PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}


				public int Nr_points { get; set; }

				public string NameRoute { get; set; }

				public string NoteRoute { get; set; }

				public bool RealRoute { get; set; }

				public PointLocation[] MapsPoint { get; set; }

				public bool[] MapsPntUp { get; set; }


				/// <summary>
				/// initialize the variable
				/// </summary>
				public RoutePoints()
				{
						// Nr_points is kept apart from the array lengths: it starts at zero while
						// each array starts with one slot.
						Nr_points = 0;
						RealRoute = false;
						NameRoute = string.Empty;
						NoteRoute = string.Empty;
						// MapsPoint[0] is null and MapsPntUp[0] is false until they are set.
						MapsPoint = new PointLocation[1];
						MapsPntUp = new bool[1];

				}
		}
}
