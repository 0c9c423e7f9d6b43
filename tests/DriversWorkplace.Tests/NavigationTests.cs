using System;
using System.IO;
using System.Reflection;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;
using ZALTANO.DriversWorkSpace.Integration;

namespace DriversWorkplace.Tests
{
    public class NavigationTests : IDisposable
    {
        /// <summary>
        /// Program keeps the form in a private static field. Dispose clears it so that later tests
        /// do not reach a disposed form.
        /// </summary>
        private static readonly FieldInfo GeneralFormField =
            typeof(Program).GetField("m_generalForm", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly string m_folder;
        private GeneralForm m_form;

        public NavigationTests()
        {
            // Each test gets its own folder, so database files never collide.
            m_folder = Path.Combine(Path.GetTempPath(), "dw-nav-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            Config.Load();
            // The setting holds the database file path itself, not only its folder.
            Config.Settings.DataBaseDirectory = Path.Combine(m_folder, "Test.DataBase.sdf");
            DataBase.Initialize();
            // Logging is on, so errors reach the Log table that LoggedErrors counts. With logging
            // off, a zero count would prove nothing.
            Log.Writelogs = true;
        }

        public void Dispose()
        {
            Log.Writelogs = false;
            // The static reference is cleared before the form is disposed.
            GeneralFormField.SetValue(null, null);
            if (m_form != null)
                m_form.Dispose();
            // The static is reset so that later tests do not point at the deleted folder.
            Config.CityGuideDirectory = null;
            Directory.Delete(m_folder, true);
        }

        private static long LoggedErrors()
        {
            // COUNT(*) comes back boxed, so Convert.ToInt64 accepts whatever integer type the
            // provider returns.
            return Convert.ToInt64(DataBase.Execute<object>("SELECT COUNT(*) FROM Log WHERE Exception IS NOT NULL"));
        }

        private static RoutePoint Point(int index, double latitude, double longitude, string description, string text)
        {
            return new RoutePoint { Index = index, IndexSpecified = true, Latitude = latitude, Longitude = longitude, Description = description, Text = text };
        }

        [Fact]
        public void RouteGoesToNavigatorInIndexOrderAndIsRemoved()
        {
            // The navigator folder as the settings hold it; the navigator itself is not started here.
            var navigator = Path.Combine(m_folder, "CityGuide");
            Directory.CreateDirectory(navigator);
            // An empty file is enough: the executable's presence is what marks the folder as a
            // navigator folder. The NoNavigator case has the folder without it.
            File.WriteAllText(Path.Combine(navigator, "CityGuideCE.exe"), "");
            Config.CityGuideDirectory = navigator;
            m_form = new GeneralForm();
            _ = m_form.Handle; // Program invokes on the form, as on the running program's window
            GeneralFormField.SetValue(null, m_form);
            var route = new Route
            {
                RoutePoints = new[]
                {
                    Point(3, 55.5, 37.25, null, "Склад"),
                    Point(1, 55.75, 37.625, "Тверская, 1", "Магазин"),
                    Point(2, -0.125, 150, "Ленина, 5", null),
                }
            };

            Program.UpdateRoute(DateTime.UtcNow, route);

            var file = Path.Combine(navigator, "Route.txt");
            // Lines follow Index, not array order, as latitude;longitude;label. Description is
            // used when set, and Text otherwise.
            Assert.Equal(new[] { "55.75;37.625;Тверская, 1", "-0.125;150;Ленина, 5", "55.5;37.25;Склад" }, File.ReadAllLines(file));
            Assert.Same(route, m_form.HaulForm.CurrentRouteData);

            CityGuide7.RemoveRoute(Config.CityGuideDirectory);

            Assert.False(File.Exists(file));
            Assert.Equal(0, LoggedErrors());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("NoNavigator")]
        [InlineData("Missing")]
        public void NoNavigatorIsSkippedWithoutError(string folder)
        {
            // Null and empty are passed as they are. The "Missing" folder is never created.
            var directory = string.IsNullOrEmpty(folder) ? folder : Path.Combine(m_folder, folder);
            if (folder == "NoNavigator")
                Directory.CreateDirectory(directory);
            var route = new Route { RoutePoints = new[] { Point(1, 55.75, 37.625, "Тверская, 1", null) } };

            CityGuide7.InitializeNavigationSystem(directory);
            CityGuide7.ActivateNavigationSystem(directory);
            CityGuide7.SetRoute(route, directory);
            CityGuide7.RemoveRoute(directory);
            CityGuide7.FinalizeNavigationSystem();

            // Nothing may be written into a folder that has no navigator executable.
            if (folder == "NoNavigator")
                Assert.Empty(Directory.GetFiles(directory));
            Assert.Equal(0, LoggedErrors());
        }
    }
}
