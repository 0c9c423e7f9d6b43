/*
 * Starts the driver workstation client, or, if a process with the workstation's executable name is
 * already running, brings that instance and the navigation system to the front and quits.
 * Otherwise it loads the configuration, opens the database, creates the server message manager,
 * the GPS manager and the main form, wires their events together, runs the form's message loop and
 * shuts everything down when the loop ends. Server events update the static Config, save it and
 * push UI changes onto the form's thread with Invoke. GPS state changes go to the server as
 * monitoring data, and form events send messages and settings back. The software-update handler
 * and the normal shutdown are serialized through one lock.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using Integration = ZALTANO.DriversWorkSpace.Integration;
using Exchange = ZALTANO.DriversWorkSpace.Exchange;
using System.Reflection;
using System.Runtime.InteropServices;
using OpenNETCF.IO.Serial;
using System.Collections.Generic;
using ZALTANO.Monitoring.DriversWorkSpace;
using System.Data;

namespace ZALTANO.DriversWorkSpace
{
	internal static class Program
	{
		private static MessageManager m_messageManager;
		private static GpsManager m_gpsManager;
		private static GeneralForm m_generalForm;
		/// <summary>
		/// Lock held both by the SoftwareUpdated handler and by FinalizeWorkSpace, so shutdown
		/// cleanup waits until an update has been prepared and launched.
		/// </summary>
		private static object m_syncFinalize;

		/// <summary>
		/// Background thread that writes an "on" log entry periodically until FinalizeWorkSpace
		/// aborts it.
		/// </summary>
		private static Thread m_iAmAliveNotifier;
		public static MessageManager MessageManager
		{
			get { return Program.m_messageManager; }
		}

		public static GeneralForm GeneralForm
		{
			get { return Program.m_generalForm; }
		}
		
		[MTAThread]
		static void Main(string[] args)
		{
			// Single-instance check, initialization, argument handling, the message loop and
			// cleanup run in this order; any exception escaping them is logged and the process
			// ends normally.
			try
			{
				if (ExProcess.ExistsProcess("DriversWorkplace.exe"))
				{
					ActivateCurrentDriverWorkSpace();
					return;
				}

				InitializeWorkSpace();
				ProcessArgs(args);
				System.Windows.Forms.Application.Run(m_generalForm);
				FinalizeWorkSpace();
			}
			catch (Exception ex)
			{
				Log.Add("Работа клиента завершена аварийно.", ex);
			}
		}

		/// <summary>
		/// No form is running yet at this point, so Config is loaded only to find the navigation
		/// directory before the existing window is activated.
		/// </summary>
		private static void ActivateCurrentDriverWorkSpace()
		{
			Config.Load();
			Integration.CityGuide7.ActivateNavigationSystem(Config.CityGuideDirectory);

			ExWindow.ActivateProcessWindow("DriversWorkplace.exe");

			System.Windows.Forms.Application.Exit();
		}

		/// <summary>
		/// Runs after InitializeWorkSpace, so logging and Config are ready when the update is
		/// finalized; only the exact, case-sensitive "/AfterUpdate" argument is recognized and
		/// others are ignored.
		/// </summary>
		private static void ProcessArgs(string[] args)
		{
			bool isAfterUpdate = false;

			foreach (var arg in args)
			{
				switch (arg)
				{
					case ("/AfterUpdate"):
						{
							isAfterUpdate = true;
							break;
						}
				}
			}

			if (isAfterUpdate)
			{
				Updater.FinalizeUpdate();

				Log.Add("Обновление программного обеспечения завершено успешно.");
			}
		}

		/// <summary>
		/// Pushes Config.Settings into both managers; it is called at startup and again whenever
		/// settings change from the server or the form. MonitoringDataCount uses integer division,
		/// e.g. 60000 / 5000 = 12, while 7000 / 5000 = 1.
		/// </summary>
		private static void ApplySettings()
		{
			m_messageManager.IdWorkSpace = Config.Id.ToString();
			m_messageManager.MonitoringDataCount = Config.Settings.StoringInterval / Config.Settings.PollingInterval;
			m_messageManager.SleepInterval = Config.Settings.SendingInterval;
			m_messageManager.Server = Config.Settings.Server;
			m_messageManager.Port = Config.Settings.Port;

			m_gpsManager.Port = Config.Settings.CommPort;
			// Picks the largest standard rate not above the configured value, e.g. 100000 gives
			// CBR_57600 and 9700 gives CBR_9600; a value below 110 matches no branch and the
			// previous rate stays.
			if (Config.Settings.BaudRate >= 921600)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_921600;
			}
			else if (Config.Settings.BaudRate >= 460800)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_460800;
			}
			else if (Config.Settings.BaudRate >= 256000)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_256000;
			}
			else if (Config.Settings.BaudRate >= 230400)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_230400;
			}
			else if (Config.Settings.BaudRate >= 128000)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_128000;
			}
			else if (Config.Settings.BaudRate >= 115200)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_115200;
			}
			else if (Config.Settings.BaudRate >= 57600)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_57600;
			}
			else if (Config.Settings.BaudRate >= 56000)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_56000;
			}
			else if (Config.Settings.BaudRate >= 38400)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_38400;
			}
			else if (Config.Settings.BaudRate >= 19200)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_19200;
			}
			else if (Config.Settings.BaudRate >= 14400)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_14400;
			}
			else if (Config.Settings.BaudRate >= 9600)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_9600;
			}
			else if (Config.Settings.BaudRate >= 4800)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_4800;
			}
			else if (Config.Settings.BaudRate >= 2400)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_2400;
			}
			else if (Config.Settings.BaudRate >= 1200)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_1200;
			}
			else if (Config.Settings.BaudRate >= 600)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_600;
			}
			else if (Config.Settings.BaudRate >= 300)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_300;
			}
			else if (Config.Settings.BaudRate >= 110)
			{
				m_gpsManager.BaudRate = BaudRates.CBR_110;
			}

			// настройки для опроса по расписанию
			m_gpsManager.Interval = Config.Settings.PollingInterval;
			m_gpsManager.TimeBeginning = Config.Settings.TimeBeginning;
			m_gpsManager.TimeEnd = Config.Settings.TimeEnd;
		}

		/// <summary>
		/// Config must be loaded before the database, logging and managers because each later step
		/// reads it, and the managers must exist before registration and ApplySettings use them.
		/// </summary>
		private static void InitializeWorkSpace()
		{
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => 
				{
					Log.Add("Неперехваченное исключение: " + e.ExceptionObject.ToString());
				};
			
			Config.Load();
			
			DataBase.Initialize();
			
			// включаем ведение логов
			Log.Writelogs = true;
			Log.Add("Запуск клиента.");

			// задаем максимальное количество потоков в пуле потоков для пользовательских объектов
			ThreadPool.SetMaxThreads(10, 10);

			m_messageManager = new MessageManager();
			m_gpsManager = new GpsManager();
			m_generalForm = new GeneralForm();
			m_syncFinalize = new object();

			string version = Config.GetSoftwareVersion();
			// Three cases trigger registration: a first run with no Id gets a new Guid, a changed
			// software version is stored, or a registration left pending earlier is retried; the
			// first two save Config before registering.
			if (Config.Id == Guid.Empty)
			{
				Config.Id = Guid.NewGuid();
				Config.NeedRegistered = true;
				Config.Version = version;
				Config.Save();
				m_messageManager.Register(Config.Version, Config.Settings);
			}
			else if (Config.Version != version)
			{
				Config.NeedRegistered = true;
				Config.Version = version;
				Config.Save();
				m_messageManager.Register(Config.Version, Config.Settings);
			}
			else if (Config.NeedRegistered)
			{
				m_messageManager.Register(Config.Version, Config.Settings);
			}

			ApplySettings();

			// The period is reread on every pass, so a settings change takes effect after the
			// current sleep; it is never below one minute, e.g. 30000 gives 60000 and 120000 stays
			// 120000. A failure while reading or logging falls back to the minimum.
			m_iAmAliveNotifier = new Thread(() =>
				{
					const int MIN_ALIVE_PERIOD = 60*1000; //минимум раз в минуту
					while (true)
					{
						int aliveNotificationPeriod = MIN_ALIVE_PERIOD;
						try
						{
							aliveNotificationPeriod = Config.Settings.TerminalIsAliveTimePeriod >= MIN_ALIVE_PERIOD
								? Config.Settings.TerminalIsAliveTimePeriod
								: MIN_ALIVE_PERIOD;
							
							Log.Add("АРМ водителя включен.");
						}
						catch (Exception ex)
						{
							Log.Add("Ошибка при попытке записи лога 'АРМ водителя включен.'", ex);
						}
						Thread.Sleep(aliveNotificationPeriod);
					}
				});

			// Being a background thread, it does not keep the process alive after the message loop
			// exits.
			m_iAmAliveNotifier.IsBackground = true;
			m_iAmAliveNotifier.Name = "I_am_alive.";
			m_iAmAliveNotifier.Start();

			Integration.CityGuide7.InitializeNavigationSystem(Config.CityGuideDirectory);

			m_messageManager.Error += (e) =>
			{
				Log.Add(e);
			};

			m_messageManager.DeviceRegistered += delegate()
			{
				Config.NeedRegistered = false;
				Config.Save();
			};

			m_messageManager.NeedRegister += delegate()
			{
				Config.NeedRegistered = true;
				Config.Save();
				m_messageManager.Register(Config.Version, Config.Settings);
			};

			// The new settings are stored, completed with defaults, applied to the managers and
			// saved before the form is refreshed; Invoke runs UpdateSettings on the form's thread
			// and waits for it.
			m_messageManager.SettingsChanged += (settings) =>
			{
				Log.Add("Обновление настроек программного обеспечения.");
				Config.Settings = settings;
				Config.SetDefaultIfEmpty();
				ApplySettings();
				Config.Save();
				m_generalForm.Invoke(new Action<bool>(m_generalForm.UpdateSettings), new object[] { true });
			};

			m_messageManager.RouteUpdated += UpdateRoute;


			// Mirrors UpdateRoute in reverse: the form shows the removal, navigation drops the
			// route, the form is refreshed and the current route cleared, then the cached route
			// row is deleted so it is not shown again; only DataException is caught.
			m_messageManager.RouteRemoved += () =>
			{
				m_generalForm.Invoke(new Action(() => m_generalForm.RemovingRoute()));

				Integration.CityGuide7.RemoveRoute(Config.CityGuideDirectory);
				m_generalForm.Invoke(new Action(() => m_generalForm.RouteUpdated()));
				m_generalForm.Invoke(new Action(() =>
					{
						m_generalForm.HaulForm.CurrentRouteData = null;
					}));

				//Стираем значение из кеша
				try
				{
					if (DataBase.Execute<object>(string.Format("SELECT Value FROM Cache WHERE Id = '{0}'", "DISPLAYING_ROUTE")) != null)
					{
						DataBase.ExecuteNonQuery("DELETE FROM Cache WHERE Id = @key ", DataBase.GetPair("key", "DISPLAYING_ROUTE"));
					}
				}
				catch (DataException dataEx)
				{
					Log.Add("Ошибка удаления кешированного маршрута.", dataEx);
				}
			};

			m_messageManager.RoutePointVisited += (idRoutePoint) =>
			{
				m_generalForm.Invoke(new Action(() => 
				{
					m_generalForm.HaulForm.VisitRoutePoint(idRoutePoint);
				}));
			};

			m_messageManager.MessagesListCleared += () =>
			{
				Log.Add("Очистка списка сообщений АРМ водителя.");
				// Both lists are cleared under the lock on the Messages list and assigned back
				// through their properties; Config.Save runs after the lock is released.
				lock (((ICollection)Config.Messages).SyncRoot)
				{
					var messages = Config.Messages;
					messages.Clear();
					Config.Messages = messages;

					var smsMessages = Config.SMSMessages;
					smsMessages.Clear();
					Config.SMSMessages = smsMessages;
				}
				Config.Save();
				m_generalForm.Invoke(new Action(m_generalForm.UpdateMessagesList));
			};

			m_messageManager.MessagesListUpdated += (message) =>
			{
				Log.Add("Обновление списка сообщений АРМ водителя. Сообщение: \"" + message.Text + "\".");
				lock (((ICollection)Config.Messages).SyncRoot)
				{
					// The IsSMS flag decides which list receives the message and which list on the
					// form is refreshed.
					if (!message.IsSMS)
					{
						var messages = Config.Messages;
						messages.Add(message);
						Config.Messages = messages;
						m_generalForm.Invoke(new Action(m_generalForm.UpdateMessagesList));
					}
					else
					{
						List<Exchange.Message> smsMessages = Config.SMSMessages;
						smsMessages.Add(message);
						Config.SMSMessages = smsMessages;
						m_generalForm.Invoke(new Action(() => m_generalForm.UpdateSmsMessagesList()));
					}
				}

				Config.Save();
			};


			m_messageManager.SoftwareUpdated += (binariesData) =>
			{
				Log.Add("Обновление программного обеспечения.");
				// Holding m_syncFinalize while requesting exit makes FinalizeWorkSpace, which runs
				// once the message loop returns, wait until RunUpdate has returned.
				lock (m_syncFinalize)
				{
					Updater.InitializeUpdate(binariesData);
					System.Windows.Forms.Application.Exit();
					Updater.RunUpdate();
				}
			};


			// запускаем сервис работы с сервером 
			m_messageManager.Start();

			// запускаем сервис работы с навигационным приемником
			m_gpsManager.StateChanged += (sender, args) =>
			{
				m_messageManager.SendMonitoringData(args.MonitoringData);
			};
			m_gpsManager.Start();

			m_generalForm.MessageSended += (message) =>
			{
				m_messageManager.SendMessage(message.Id);
			};

			m_generalForm.SMSMessageSended += (message, idDelivery) =>
			{
				m_messageManager.SendSMSMessage(message.Id, idDelivery);
			};

			// A settings change made on the form marks registration as pending and saves it before
			// re-registering, so an interrupted registration is retried on the next start.
			m_generalForm.SettingsChanged += () =>
			{
				Config.NeedRegistered = true;
				Config.Save();
				m_messageManager.Register(Config.Version, Config.Settings);
				ApplySettings();
			};
		}

		/// <summary>
		/// Handler for RouteUpdated and also public; each Invoke waits for the form, so navigation
		/// gets the route between the form's "updating" and "updated" steps, and caching happens
		/// last.
		/// </summary>
		public static void UpdateRoute(DateTime applicationTime, Exchange.Route route)
        {
			m_generalForm.Invoke(new Action(()=> m_generalForm.UpdatingRoute()));

			Integration.CityGuide7.SetRoute(route, Config.CityGuideDirectory);
        	m_generalForm.Invoke(new Action(() => m_generalForm.RouteUpdated()));

			m_generalForm.Invoke(new Action(() =>
				{
					m_generalForm.HaulForm.CurrentRouteData = route;
				}));

			SaveRouteToDB(route);
        }

		/// <summary>
		/// Compresses the route and upserts it into Cache under the DISPLAYING_ROUTE key: a SELECT
		/// decides between UPDATE and INSERT. Compression happens outside the try, so only database
		/// errors are caught and logged.
		/// </summary>
		public static void SaveRouteToDB(Exchange.Route route)
		{
			//кешируем маршрут, полученный от сервера
			String routeToCache = SerializeHelper.CompressData(route);

			try
			{
				if (DataBase.Execute<object>(string.Format("SELECT Value FROM Cache WHERE Id = '{0}'", "DISPLAYING_ROUTE")) != null)
				{
					DataBase.ExecuteNonQuery("UPDATE Cache SET Value = @value WHERE Id = @key ",
						DataBase.GetPair("key", "DISPLAYING_ROUTE"),
						DataBase.GetPair("value", routeToCache));
				}
				else
				{
					DataBase.ExecuteNonQuery("INSERT INTO Cache(Id, Value) VALUES (@key, @value) ",
						DataBase.GetPair("key", "DISPLAYING_ROUTE"),
						DataBase.GetPair("value", routeToCache));
				}
			}
			catch (DataException dataEx)
			{
				Log.Add("Ошибка кеширования маршрута.", dataEx);
			}
		}

		/// <summary>
		/// Stops navigation, GPS and the server connection, saves the window position, closes the
		/// log and aborts the alive thread, in that order; an exception skips the remaining steps
		/// and is logged.
		/// </summary>
		private static void FinalizeWorkSpace()
		{
			lock (m_syncFinalize)
			{
				try
				{
					Integration.CityGuide7.FinalizeNavigationSystem();

					m_gpsManager.Stop();

					m_messageManager.Stop();
			
					Config.GeneralFormPosition = m_generalForm.Location;
					Config.Save();

					Log.Add("Завершение работы клиента.");
					Log.Writelogs = false;

					m_iAmAliveNotifier.Abort();
				}
				catch (Exception ex)
				{
					Log.Add("Произошла ошибка при закрытии АРМ водителя.", ex);
				}
			}
		}
	}
}
