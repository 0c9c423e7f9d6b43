using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Exchange = ZALTANO.DriversWorkSpace.Exchange;

namespace ZALTANO.DriversWorkSpace.Integration
{
	/// <summary>
	/// Связь с навигационной системой CityGuide: запуск, передача маршрута и закрытие программы CityGuideCE.exe.
	/// </summary>
	internal static class CityGuide7
	{
		private const string NAVIGATOR_FILE_NAME = "CityGuideCE.exe";

		// файл маршрута в каталоге навигатора: по строке на точку, "широта;долгота;описание"
		private const string ROUTE_FILE_NAME = "Route.txt";

		private static Process m_navigator;

		/// <summary>
		/// Запускает навигатор из каталога, если он там есть и еще не запущен.
		/// </summary>
		public static void InitializeNavigationSystem(string directory)
		{
			try
			{
				if (IsInstalled(directory) && !IsRunning())
				{
					m_navigator = Start(directory);
				}
			}
			catch (Exception ex)
			{
				Log.Add("Ошибка запуска навигационной системы.", ex);
			}
		}

		/// <summary>
		/// При повторном запуске клиента запускает навигатор или выводит его окно на передний план.
		/// </summary>
		public static void ActivateNavigationSystem(string directory)
		{
			try
			{
				if (!IsInstalled(directory))
				{
					return;
				}

				if (IsRunning())
				{
					ExWindow.ActivateProcessWindow(NAVIGATOR_FILE_NAME);
				}
				else
				{
					Start(directory);
				}
			}
			catch (Exception ex)
			{
				Log.Add("Ошибка активации навигационной системы.", ex);
			}
		}

		/// <summary>
		/// Записывает точки маршрута в порядке Index в файл маршрута навигатора.
		/// </summary>
		public static void SetRoute(Exchange.Route route, string directory)
		{
			try
			{
				if (!IsInstalled(directory))
				{
					return;
				}

				var lines = new List<string>();
				if (route.RoutePoints != null)
				{
					foreach (var point in route.RoutePoints.OrderBy(p => p.Index))
					{
						lines.Add(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}",
							point.Latitude, point.Longitude, point.Description ?? point.Text));
					}
				}

				File.WriteAllLines(Path.Combine(directory, ROUTE_FILE_NAME), lines.ToArray(), Encoding.UTF8);
				Log.Add("Маршрут передан в навигационную систему.");
			}
			catch (Exception ex)
			{
				Log.Add("Ошибка передачи маршрута в навигационную систему.", ex);
			}
		}

		/// <summary>
		/// Удаляет файл маршрута навигатора.
		/// </summary>
		public static void RemoveRoute(string directory)
		{
			try
			{
				if (!IsInstalled(directory))
				{
					return;
				}

				File.Delete(Path.Combine(directory, ROUTE_FILE_NAME));
				Log.Add("Маршрут удален из навигационной системы.");
			}
			catch (Exception ex)
			{
				Log.Add("Ошибка удаления маршрута из навигационной системы.", ex);
			}
		}

		/// <summary>
		/// Закрывает навигатор, запущенный при старте клиента.
		/// </summary>
		public static void FinalizeNavigationSystem()
		{
			try
			{
				if (m_navigator != null && !m_navigator.HasExited)
				{
					m_navigator.CloseMainWindow();
				}
				m_navigator = null;
			}
			catch (Exception ex)
			{
				Log.Add("Ошибка закрытия навигационной системы.", ex);
			}
		}

		private static bool IsInstalled(string directory)
		{
			return !string.IsNullOrEmpty(directory) && File.Exists(Path.Combine(directory, NAVIGATOR_FILE_NAME));
		}

		private static bool IsRunning()
		{
			return ExProcess.GetProcesses(NAVIGATOR_FILE_NAME).Count > 0;
		}

		private static Process Start(string directory)
		{
			Log.Add("Запуск навигационной системы.");
			return Process.Start(new ProcessStartInfo(Path.Combine(directory, NAVIGATOR_FILE_NAME)));
		}
	}
}
