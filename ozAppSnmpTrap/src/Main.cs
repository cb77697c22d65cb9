using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using ozApplicationAPI;
using System.Threading;
using OzSnmpLibrary;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ozAppSnmpTrap
{
	/// <summary>
	/// SNMP TRAP
	/// </summary>
	public class Main: OzApplicationEventsImpl
	{
		// Változók deklarálása.
		private int snmpAgentPort = 162;
        private String agentHost = "127.0.0.1";
        private String gtc = "0";
		private String stc = "0";
		private String oid = "1.3.6.1.2.1.1.5.0";
		private String communityName = "public";
		private String smsAlertText = "";
		private String telephoneNumbers = "";
		private Boolean sendSms1 = false;
		private String smsOption1 = "";
		private String sms1Value = "";
		private Boolean sendSms2 = false;
		private String smsOption2 = "";
		private String sms2Value1 = "";
		private String sms2Value2 = "";
		private String key = "";
		private const string ConfigFormName = "ozAppSnmpTrap.ConfigForm";
		private Socket trapSocket;
		private System.Threading.Thread listeningThread;
		private string configDir = "";
		private string configFileName = "";
        #region ozSms server event-jainak implementálásaió

        /// <summary>
        /// Visszaadjuk a Config form értékeit (a form nem mindegyik mezőjére van szükség).
        /// </summary>
        /// <param name="configData">Tartalmazza a Config form értékeit.</param>
        private void SetConfigData(Hashtable configData)
        {
            // Lookups use upper-cased field names, so the table passed in must hold its keys in
            // upper case. A missing or non-numeric port falls back to 162.
            snmpAgentPort = String2Int(GetString(configData["tbSnmpAgentPort".ToUpper()]), 162);
            // A missing field becomes "", and "" in the community, host, gtc or stc setting means
            // that criterion accepts any trap.
            agentHost = GetString(configData["tbAgentHost".ToUpper()]);
            gtc = GetString(configData["tbGtc".ToUpper()]);
			stc = GetString(configData["tbStc".ToUpper()]);
			oid = GetString(configData["tbOid".ToUpper()]);
			communityName = GetString(configData["tbCommunityName".ToUpper()]);
			smsAlertText = GetString(configData["tbSmsAlertText".ToUpper()]);
			telephoneNumbers = GetString(configData["tbTelephoneNumbers".ToUpper()]);
			sendSms1 = String2Bool(GetString(configData["chbSendSms1".ToUpper()]));
			smsOption1 = GetString(configData["cbSmsOption1".ToUpper()]);
			sms1Value = GetString(configData["tbSms1Value".ToUpper()]);
			sendSms2 = String2Bool(GetString(configData["chbSendSms2".ToUpper()]));
			smsOption2 = GetString(configData["cbSmsOption2".ToUpper()]);
			sms2Value1 = GetString(configData["tbSms2Value1".ToUpper()]);
			sms2Value2 = GetString(configData["tbSms2Value2".ToUpper()]);
			key = GetString(configData["tbKey".ToUpper()]);		
		}
		
		/// <summary>
		/// Összeállítjuk a form értékeit.
		/// </summary>
		/// <returns>A Config form értéke.</returns>
		private Hashtable GetConfigData()
		{
			// Keys here keep the form's field-name casing, unlike the upper-cased keys read in
			// SetConfigData.
			Hashtable configData = new Hashtable();
			
			configData.Add("tbSnmpAgentPort", snmpAgentPort.ToString());
			configData.Add("tbAgentHost", agentHost);
			configData.Add("tbGtc", gtc);
			configData.Add("tbStc", stc);
			configData.Add("tbOid", oid);
			configData.Add("tbCommunityName", communityName);
			configData.Add("tbSmsAlertText", smsAlertText);
			configData.Add("tbTelephoneNumbers", telephoneNumbers);
			configData.Add("chbSendSms1", Bool2String(sendSms1));
			configData.Add("cbSmsOption1", smsOption1);
			configData.Add("tbSms1Value", sms1Value);			
			configData.Add("chbSendSms2", Bool2String(sendSms2));
			configData.Add("cbSmsOption2", smsOption2);
			configData.Add("tbSms2Value1", sms2Value1);
			configData.Add("tbSms2Value2", sms2Value2);
			configData.Add("tbKey", key);
			return configData;
		}
		
		/// <summary>
		/// Az alkamazás inicializálása.
		/// </summary>
		public override void OnInit()
		{
			this.configDir = SmsServer.GetConfigDir();
			// Settings live in a single file in the server's config directory, and posts from the
			// settings form overwrite it.
			this.configFileName = this.configDir + System.IO.Path.DirectorySeparatorChar + "snmptrap.txt";
			// Ha a mentett konfig fájl létezik, onnan beolvassuk a beállításokat.
			Hashtable configData;
			// On first run there is no file, so the field defaults declared above stay in effect.
			if (new FileInfo(this.configFileName).Exists) {
				SmsServer.LoadForm(ConfigFormName, this.configFileName, out configData);
				// Settings must be applied before StartListening, because the listening thread
				// reads these fields for every trap.
				SetConfigData(configData);
			}
			// Menüpontok regisztrálása.
            RegisterMenuItems();
            // Beérkező traps figyelése
            this.StartListening();
		}
		
		/// <summary>
		/// Configurációs form esetén, visszatérési értékként jelzi, hogy egy tab látható-e (true), vagy sem (false).
		/// </summary>
		/// <param name="tabName">Tartalmazza a Configurációs form tab-jának megnevezését.</param>
		/// <returns>true - ha látható a tabulátor, false - ha nem.</returns>
		public override bool OnGetConfigFormTabVisibility(string tabName)
		{
			switch (tabName) {
				case "General":
					return false;
				case "ServicePeriod":
					return false;
				case "Logging":
					return true;
				case "Advanced":
					return true;
				default:
					return true;
			}
		}
		
		/// <summary>
		/// Az alkamazáshoz kötődő különböző tulajdonságokat és információkat állítja elő.
		/// </summary>
		/// <returns>Applikáció leírása (ozApplicationDescription objektum).</returns>
		public override OzApplicationDescription OnGetDescription()
		{
			return new OzApplicationDescription() {
				ServiceName = "SNMP monitoring server - accepts SNMP traps",
				ServiceIcon80X56 = "snmptrap.gif",
				ServiceDescription = "This SNMP monitoring server can accept alerts from SNMP agents. Alerts are sent by the SNMP agents as SNMP traps. On the configuration form of this SNMP monitoring server, you can define an OID and a value. If this SNMP server receives the configured OID and the configured value, it sends an SMS message to the specified phone number(s).",
				ServiceDescriptionShort = "SNMP trap to SMS",
				ServiceGroup = "SNMP network monitoring and SMS notifications",
				LicenceName = "SNT"
			};
        }

        #endregion

        #region Menüpont kezelése

		/// <summary>
		/// Menüpontok regisztrálása.
		/// </summary>
		private void RegisterMenuItems()
		{
			SmsServer.RegisterMenuItem("SNMP Trap settings", true, true);
		}
		
		/// <summary>
		///  Ha a felhasználó rákattint valamelyik menüpontra.
		/// </summary>
		/// <param name="menuItemName">A kiválasztott menüpont neve.</param>
		public override object OnMenuItemClick(string menuItemName)
		{
			if (menuItemName == "SNMP Trap settings") {
				return this.GetFormWithSettings();
			}
			return "";
		}
		
		/// <summary>
		/// Bekérjük a menüponthoz tartozó form értékeit.
		/// </summary>
		/// <param name="postData">A form értékei.</param>
		/// <param name="menuItemName">A form neve.</param>
		public override object OnFormPost(Hashtable postData, string menuItemName)
		{
			if (menuItemName == "SNMP Trap settings") {
				// The form is saved to disk first and then applied in memory, so the running
				// listener picks up the new values on the next trap.
				SmsServer.SaveForm(ConfigFormName, this.configFileName, postData);
				SetConfigData(postData);
				return GetFormWithSettings();
			}
			return "";
		}
		
		/// <summary>
		/// A menü objektumba beletöltjük a form értékeit és meghíjuk.
		/// </summary>
		public Hashtable GetFormWithSettings()
		{
			Hashtable settings = GetConfigData();
			// The server uses "formName" to pick which form to render with these values.
			settings.Add("formName", ConfigFormName);
			return settings;			
		}
		
		#endregion
		
		private void StopListening()
        {
        	try {
        		if (listeningThread != null) {
        			// The socket is closed before the abort so that a thread blocked in
        			// ReceiveFrom is released. The waits are capped at 100 ms so shutdown never
        			// hangs here.
        			trapSocket.Close(100);
        			listeningThread.Abort();
        			listeningThread.Join(100);
        		} else {
        			Log("E: stoplis");
        		}
        		Log("stopListening: Ok");
        	} catch (Exception ex) {
        		Log(string.Format("Exception @ stopListening(): {0}", ex.Message));
        		LogLow(string.Format("StackTrace @ stopListening(): {0}", ex.StackTrace));
        	}
        }
		
		/// <summary>
		/// Ha leáll a program, leállítjuk a trap figyelést.
		/// </summary>
		public override void OnShutdown()
		{
			Log("Shutdown");
			StopListening();
		}
		
		/// <summary>
		/// Elindítjuk a trap figyelést.
		/// </summary>
		private void StartListening()
        {
        	try {
        		Log("startListening");
        		listeningThread = new Thread(Listening);
        		listeningThread.Start();
        	} catch (Exception ex) {
				LogLow(string.Format("Exception @ startListening(): {0}", ex.Message));
				LogLow(string.Format("StackTrace @ startListening(): {0}", ex.StackTrace));
			}
        }
		
		/// <summary>
		/// Beérkező traps figyelésének inicializálása.
		/// </summary>
        private void Listening()
        {
        	Log("listening");
			try {
				// The bind uses the configured port on all local interfaces.
				IPEndPoint localEndPoint = new IPEndPoint (IPAddress.Any, snmpAgentPort);
				trapSocket = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				trapSocket.Bind(localEndPoint);
				
				EndPoint remote = new IPEndPoint(IPAddress.Any, 0);
				while (true) {
					// A 65535-byte buffer holds the largest possible UDP datagram, so no trap is
					// truncated.
					byte[] data = new byte[65535];
					Log("Waiting for data.");
					int recv = trapSocket.ReceiveFrom (data, ref remote);
					Log("Trap received.");
					// Only the received bytes are copied, so the parser sees the exact datagram
					// length and not the zero-filled tail.
					byte[] datagram = new byte[recv];
					for (int i = 0; i < recv; i++) {
						datagram[i] = data[i];
					}
					// Trap parse
					try {
						Log("Parsing.");
						ParseTrap(datagram);
					} catch (Exception ex) {
						LogLow(string.Format("Exception @ listening(): {0}", ex.Message));
					}
				}
			} catch (Exception ex) {
				
				// Reaching this block ends the listening thread, for example when the bind fails
				// or the socket is closed at shutdown.
				LogLow(string.Format("Exception @ listening(): {0}", ex.Message));
				LogLow(string.Format("StackTrace @ listening(): {0}", ex.StackTrace));
				
			}
        }//listening
        
        private static string ToHex(IEnumerable<byte> bytes)
		{
        	StringBuilder sb = new StringBuilder();
        	foreach (byte b in bytes) {
				// Each byte is written as two uppercase hex digits plus a space, e.g. {0x30, 0x82}
				// gives "30 82 ".
				sb.Append(string.Format("{0:X2} ", b));
			}
        	return sb.ToString();
		}
        
        private void ParseTrap(byte[] datagram)
		{
        	try {
				// Hex dump
				LogLow(string.Format("Received: {0}", ToHex(datagram)));
				// Trap decoding
				SnmpTrap trap = new SnmpTrap(datagram);
				Log(string.Format("Version: {0}, Oid: {1}, Agent: {2}, Generic Trap Code: {3}, Specific Trap Code: {4}, Timestamp: {5}",
				                  trap.GetVersion(), trap.GetOid(), trap.GetAgentAddress(), trap.GetGtc(), trap.GetStc(), trap.GetTimeStamp()));
				LogLow(trap.GetVarList());
				// A trap is evaluated only when its OID equals the configured one exactly and it
				// carries a variable named by key. Other traps are only logged.
				if (oid.Equals(trap.GetOid()) && trap.ContainsKey(key)) {
					Boolean match = true;
					// communityName
					if (!communityName.Equals("")) {
						if (!communityName.Equals(trap.GetCommunity())) {
							match = false;
						}
					}
					// agentHost
					if (!agentHost.Equals("")) {
						if (!agentHost.Equals(trap.GetAgentAddress())) {
							match = false;
						}
					}
					// gtc
					if (!gtc.Equals("")) {
						if (!gtc.Equals(trap.GetGtc())) {
							match = false;
						}
					}
					// stc
					if (!stc.Equals("")) {
						if (!stc.Equals(trap.GetStc())) {
							match = false;
						}
					}
					// Megvizsgáljuk, hogy a kapott Trap érték (key) megegyezik-e az általunk beállittal.
					if (match) {
						// Both conditions below run against this one value, so a single trap can
						// send up to two alerts.
						String receivedTrapValue = trap.GetValue(key);
						// Első beállitott feltétel vizsgálata.
						if (sendSms1){
							if (smsOption1.Equals("=")) {
								// Two numbers compare by value, so "9" is below "10"; other
								// values compare as text ignoring case, so "abc" equals "ABC".
								if (CompareValues(receivedTrapValue, sms1Value) == 0) {
									Log(String.Format("Matching: {0} = {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals("<")) {
								if (CompareValues(receivedTrapValue, sms1Value) < 0) {
									Log(String.Format("Matching: {0} < {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals(">")) {
								if (CompareValues(receivedTrapValue, sms1Value) > 0) {
									Log(String.Format("Matching: {0} > {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals("<=")) {
								if (CompareValues(receivedTrapValue, sms1Value) <= 0) {
									Log(String.Format("Matching: {0} <= {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals(">=")) {
								if (CompareValues(receivedTrapValue, sms1Value) >= 0) {
									Log(String.Format("Matching: {0} >= {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals("<>")) {
								if (CompareValues(receivedTrapValue, sms1Value) != 0) {
									Log(String.Format("Matching: {0} <> {1}", receivedTrapValue, sms1Value));
									SendAlert();
								}
							} else if (smsOption1.Equals("matching")) {
								try {  
									// The received value is lowercased before matching but the
									// pattern is not, so the pattern should use lowercase letters.
									// A pattern that fails to compile is logged and sends no
									// alert.
									Regex regex = new Regex(sms1Value);
									Match regexMatch = regex.Match(receivedTrapValue.ToLowerInvariant());
									if (regexMatch.Success) {
										Log(String.Format("Regular expression: \"{0}\" matching \"{1}\"", receivedTrapValue, sms1Value));
										SendAlert();
									}
								}
								catch (Exception ex) {
									Log("Exception @ timerTick(): " + ex.Message);
									LogLow("StackTrace @ timerTick(): " + ex.StackTrace);
								}
							} else if (smsOption1.Equals("not matching")) {
								try {  
									// The same lowercasing applies here. An invalid pattern throws
									// before the match, so it never counts as "not matching".
									Regex regex = new Regex(sms1Value);
									Match regexMatch = regex.Match(receivedTrapValue.ToLowerInvariant());
									if (!regexMatch.Success) {
										Log(String.Format("Regular expression matching: \"{0}\" not matching \"{1}\"", receivedTrapValue, sms1Value));
										SendAlert();
									}
								}
								catch (Exception ex) {
									Log("Exception @ timerTick(): " + ex.Message);
									LogLow("StackTrace @ timerTick(): " + ex.StackTrace);
								}
							} else {
								LogLow("Unkown operation.");
							}
						}
						// Második beállitott feltétel vizsgálata.
						if (sendSms2){
							if (smsOption2.Equals("between")) {
								// Both bounds are inclusive. For example, with bounds "10" and
								// "20", the value "15" is inside but "9" is outside.
								if (CompareValues(receivedTrapValue, sms2Value1) >= 0
								    && CompareValues(receivedTrapValue, sms2Value2) <= 0) {
									Log(String.Format("Matching: {0} is between {1} and {2}", receivedTrapValue, sms2Value1, sms2Value2));
									SendAlert();
								}
							} else if (smsOption2.Equals("not between")) {
								// This is the exact complement of "between": the value is either
								// below the lower bound or above the upper one.
								if (CompareValues(receivedTrapValue, sms2Value1) < 0
								    || CompareValues(receivedTrapValue, sms2Value2) > 0) {
									Log(String.Format("Matching: {0} is not between {1} and {2}", receivedTrapValue, sms2Value1, sms2Value2));
									SendAlert();
								}
							} else {
								Log("Unkown operation.");
							}
						}
					}
				}
			} catch(Exception ex) {
				Log(string.Format("Exception @ listening(): {0}", ex.Message));
				LogLow(string.Format("StackTrace @ listening(): {0}", ex.StackTrace));
			}
			return;
		}
        
        private static int CompareValues(string value, string limit)
		{
			double number, limitNumber;
			if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)
			    && double.TryParse(limit, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out limitNumber)) {
				return number.CompareTo(limitNumber);
			}
			return String.Compare(value, limit, true, new System.Globalization.CultureInfo(""));
		}
        
        private void SendAlert()
		{
			try {
        		OzApplicationSMS toSend = new OzApplicationSMS();
        		toSend.MessageData = smsAlertText;
        		// The whole number list is passed as a single receiver string. The server, not
        		// this code, handles any splitting.
        		toSend.Receiver = telephoneNumbers;
        	    // The raw alert text is sent. The $HOST/$GTC/$STC substitution below is applied
        	    // only to the log line.
        	    SmsServer.SendMessage(toSend);
                Log("Message sent: " + GetFinalMessage(smsAlertText) + ", to: " + telephoneNumbers);
			} catch(Exception ex) {
                Log("Exception @ timerTick(): " + ex.Message);
                LogLow("StackTrace @ timerTick(): " + ex.StackTrace);
			}
		}
		
		private string GetFinalMessage(String text)
		{
			// The placeholders are filled from the configured filter values, not from fields of
			// the received trap.
			text = text.Replace("$HOST", agentHost);
			text = text.Replace("$GTC", gtc);
			text = text.Replace("$STC", stc);
			return text;
		}

        #region Naplózás

        /// <summary>
        /// Ez hívja meg a Log() metódust a szerveren, csak, hogy ez az alkalmazás könnyebben hívhassa.
        /// </summary>
        private void Log(String message)
        {
            // When message logging is off, nothing is written, including the chunks.
            if (!SmsServer.CanLogMsgs) {
            	return;
            }
            // Ha egy sor 200 byte-nál hosszabb, akkor rövidebb darabokban írjuk ki.
			if(message.Length > 200) {
				// Messages are cut into 200-character pieces. For example, 450 characters are
				// logged as 200 + 200 + 50.
				for (int j = 0; j < message.Length / 200; j++) {
					SmsServer.Log(message.Substring(j * 200, 200));
				}
				if (message.Length % 200 > 0) {
					// The start of the tail is length/200*200. For 450 characters that is 400,
					// with 50 characters left.
					SmsServer.Log(message.Substring(message.Length / 200 * 200, message.Length % 200));
				}
			} else {
				// Ha rövidebb az üzenet, egyszerűen carrot kihagyása nélkül kiiratjuk.
				SmsServer.Log(message);
			}
        }

        /// <summary>
        /// Ez hívja a LogLow metódust a szerveren, csak, hogy ez az alkalmazás könnyebben hívhassa.
        /// </summary>
        private void LogLow(string message)
        {
            // Hex dumps and stack traces go through this path, so they appear only when
            // communication logging is on.
            if (SmsServer.CanLogComm)
            {
                SmsServer.Log(message);
            }
        }

        #endregion

        #region Segédmetódusok

        /// <summary>
        /// Boolean érték -> String konverzió.
        /// </summary>
        /// <param name="b">Boolean érték.</param>
        /// <returns>String érték.</returns>
        private static string Bool2String(Boolean b)
        {
            // "on"/"off" matches the checkbox values the form posts back, which String2Bool reads.
            return b ? "on" : "off";
        }

        /// <summary>
        /// String érték -> Boolean konverzió.
        /// </summary>
        /// <param name="s">String érték.</param>
        /// <returns>Boolean érték.</returns>
        private static Boolean String2Bool(String s)
        {
            // Any value other than exactly "on" is false, including null, "" and "ON".
            return s == "on";
        }

        /// <summary>
        /// String -> Int konverzió.
        /// </summary>
        /// <param name="s">String érték.</param>
        /// <param name="def">A hiba esetére visszaadandó alapinformáció.</param>
        /// <returns>Int érték.</returns>
        private static int String2Int(String s, int def)
        {
            try {
                // A null or empty string fails to parse, so it yields def instead of 0.
                return int.Parse(GetString(s));
            }
            catch {
                return def;
            }
        }


        /// <summary>
        /// Az objektumból String érték állít elő (kezelve, ha null).
        /// </summary>
        /// <param name="o">
        /// Egy olyan objektum, melyből elő szeretnénk állítani a String értéket.
        /// </param>
        /// <returns>
        /// Ha "o" értéke null, visszatérési értéke  "" (nincs hiba), egyébként "o"-t visszatérési értéke.
        /// </returns>
        private static string GetString(object o)
        {
            // The cast throws if o is a non-string object. Only null is mapped to "".
            return (string)o ?? "";
        }
        #endregion
	}
}
