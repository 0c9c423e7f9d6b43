/*
 * Detects loss of internet access and offers the driver a device reboot, asking at most once per
 * cooldown. HandleConnectionProblem checks the time since the last question and probes several web
 * addresses; if none answers, a dialog asks whether to reboot, and OK issues a soft reset through
 * a kernel control call. LastAutoRebootQuestion is shared static state and is updated after every
 * question, whatever the answer.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZALTANO.DriversWorkSpace
{
	internal static class SystemHelper
	{
		/// <summary>
		/// Cooldown in seconds (three minutes); LastAutoRebootQuestion starts at DateTime.MinValue,
		/// so the first call always passes the check.
		/// </summary>
		private const int AUTO_REBOOT_COOLDOWN = 180;
		private const int IOCTL_HAL_REBOOT = 0x0101003C;

		private static DateTime m_lastAutoRebootQuestion;

		[DllImport("coredll.dll", EntryPoint = "KernelIoControl")]
		private static extern int KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, IntPtr lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

		public static DateTime LastAutoRebootQuestion
		{
			get { return m_lastAutoRebootQuestion; }
			set { m_lastAutoRebootQuestion = value; }
		}

		public static void HandleConnectionProblem()
		{
			TimeSpan timeFromLastRebootQuestion = DateTime.Now - LastAutoRebootQuestion;

			if(timeFromLastRebootQuestion.TotalSeconds > AUTO_REBOOT_COOLDOWN)
			{
				bool isInternetConnectionExists = TestInternetConnection();

				if(!isInternetConnectionExists)
				{
					TrySolveGPRSProblem();
				}
			}
		}

		/// <summary>
		/// Returns true as soon as one address answers, because the &amp;&amp; chain stops at the
		/// first success; any exception from a request counts as unreachable.
		/// </summary>
		public static bool TestInternetConnection()
		{
			Func<string, bool> isUrlAvailable = url =>
												  {
													  WebResponse response= null;
													  WebRequest request;
													  try
													  {
														  request = WebRequest.Create(url);
														  response = request.GetResponse();
														  return true;
													  }
													  catch
													  {
														  return false;
													  }
													  finally
													  {
														  if (response != null)
														  {
															  response.GetResponseStream().Dispose();
														  }
													  }
												  };
			bool isInternetConnectionExists = true;

			if (!isUrlAvailable("http://www.ya.ru") && !isUrlAvailable("http://www.google.com") && !isUrlAvailable("http://www.vendor.example/"))
			{
				isInternetConnectionExists = false;
			}
			return isInternetConnectionExists;
		}

		private static void TrySolveGPRSProblem()
		{
			var answer = CustomMessageBox.ShowDynamic("Отсутствует GPRS соединение. Перезагрузить навигатор?", Properties.Resources.Offline);
			if (answer == DialogResult.OK)
			{
				SoftReset();
			}

			LastAutoRebootQuestion = DateTime.Now;
		}

		private static int SoftReset()
		{
			Log.Add("Производится перезагрузка навигатора.");
			int returnedBytes = 0;
			// Returns KernelIoControl's result as is.
			return KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, IntPtr.Zero, 0, ref returnedBytes);
		}
	}
}
