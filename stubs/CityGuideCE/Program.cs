// Stand-in for CityGuideCE.exe, the navigator program that DriversWorkplace starts, feeds with routes and closes:
// a window listing the lines of Route.txt in its own folder (one route point a line, "latitude;longitude;description"),
// read again whenever the file changes or goes.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace CityGuideCE
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			Application.Run(new RouteForm(Path.Combine(directory, "Route.txt")));
		}
	}

	internal class RouteForm : Form
	{
		private readonly string m_routeFile;
		private readonly ListBox m_points;
		private readonly Timer m_timer;
		private string m_shownText;

		public RouteForm(string routeFile)
		{
			m_routeFile = routeFile;
			this.Text = "CityGuide";
			this.Width = 480;
			this.Height = 320;

			m_points = new ListBox();
			m_points.Dock = DockStyle.Fill;
			this.Controls.Add(m_points);

			// the route file is checked twice a second: a new, changed or deleted file is shown at once
			m_timer = new Timer();
			m_timer.Interval = 500;
			m_timer.Tick += (sender, e) => ReadRoute();
			m_timer.Start();

			ReadRoute();
		}

		private void ReadRoute()
		{
			string text;
			try
			{
				text = File.Exists(m_routeFile) ? File.ReadAllText(m_routeFile, Encoding.UTF8) : null;
			}
			catch (IOException)
			{
				// the file is being written: it is read on the next tick
				return;
			}

			if (text == m_shownText)
				return;
			m_shownText = text;

			m_points.BeginUpdate();
			m_points.Items.Clear();
			if (text != null)
			{
				foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
					m_points.Items.Add(line);
			}
			m_points.EndUpdate();

			this.Text = text == null ? "CityGuide - маршрута нет" : "CityGuide - точек маршрута: " + m_points.Items.Count;
		}
	}
}
