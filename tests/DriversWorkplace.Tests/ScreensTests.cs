using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Scroller;
using Xunit;
using ZALTANO.DriversWorkSpace;
using ZALTANO.DriversWorkSpace.Exchange;
using ZALTANO.Monitoring.DriversWorkSpace;
using Message = ZALTANO.DriversWorkSpace.Exchange.Message;
using State = ZALTANO.DriversWorkSpace.Exchange.СостояниеПосещенияТочкиМаршрутаСопровождения;

namespace DriversWorkplace.Tests
{
    /// <summary>
    /// The screens as GeneralForm opens them; a Windows Forms timer plays the driver's taps and clicks
    /// inside the modal loops.
    /// </summary>
    public class ScreensTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "dw-screens-" + Guid.NewGuid().ToString("N"));
        private readonly MessageManager m_manager = new MessageManager();
        private readonly GeneralForm m_general;

        public ScreensTests()
        {
            Directory.CreateDirectory(m_folder);
            Config.Load();
            // Defaults replace the loaded settings, so a Config.xml left behind cannot change how
            // the screens behave.
            Config.Settings = Config.GetDefaultSettings();
            Config.Settings.DataBaseDirectory = m_folder + "\\Screens.DataBase.sdf";
            DataBase.Initialize();
            // These lists feed MessagesForm and the SMS screen. The taps in the tests depend on
            // their order.
            Config.Messages = new List<Message> { new Message { Id = "m1", Text = "Стою в пробке" }, new Message { Id = "m2", Text = "Еду на базу" } };
            Config.SMSMessages = new List<Message> { new Message { Id = "s1", Text = "Буду через 10 минут", IsSMS = true } };
            SetProgram("m_messageManager", m_manager);
            m_general = new GeneralForm();
            SetProgram("m_generalForm", m_general);
            // The form is shown so that it has a window handle, which the BeginInvoke calls in
            // Drive need.
            m_general.Show();
        }

        public void Dispose()
        {
            // HaulForm and the general form are disposed even when OpenForms does not list them.
            // Distinct disposes each form once, and ToList copies the list because disposing
            // changes OpenForms.
            foreach (var form in Application.OpenForms.Cast<Form>().Concat(new Form[] { m_general.HaulForm, m_general }).Distinct().ToList())
                form.Dispose();
            SetProgram("m_generalForm", null);
            SetProgram("m_messageManager", null);
            Config.Save();
            // Config.xml next to the assembly is deleted so that the StartTests do not load what
            // these tests saved.
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(Config).Assembly.Location), "Config.xml"));
            Directory.Delete(m_folder, true);
        }

        private static void SetProgram(string field, object value)
        {
            // Program is looked up by name through the assembly that holds Config.
            typeof(Config).Assembly.GetType("ZALTANO.DriversWorkSpace.Program")
                .GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        private static Route Route()
        {
            return new Route
            {
                RoutePoints = new[]
                {
                    new RoutePoint { Index = 1, Description = "Склад", IsWarehouse = true, RoutePointId = "p1", HaulId = "h1" },
                    new RoutePoint { Index = 2, Text = "ул. Ленина, 1", RoutePointId = "p2", HaulId = "h1", DeliveryId = "d2" },
                    new RoutePoint { Index = 3, RoutePointId = "p3", HaulId = "h1", State = State.B },
                }
            };
        }

        private static List<KListItem> Items(KListControl list)
        {
            return (List<KListItem>)typeof(KListControl).GetField("m_items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
        }

        private static void Mouse(Control control, string handler, int y, int x = 100)
        {
            // The protected handlers are invoked directly, so no real mouse input is needed. The
            // event carries a single left-button click.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        private static void Tap(KListControl list, int y)
        {
            Mouse(list, "OnMouseDown", y);
            Mouse(list, "OnMouseUp", y);
        }

        private static T Open<T>() where T : Form
        {
            // Single fails when the screen is not open, or is open twice.
            return Application.OpenForms.OfType<T>().Single();
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        private static void Click(Form form, string button)
        {
            ((Button)Find(form, button)).PerformClick();
        }

        /// <summary>
        /// Runs start (which shows a modal screen) and plays one step a tick, each posted to the
        /// message loop so that a step opening another modal box does not hold up the next.
        /// </summary>
        private void Drive(Action start, params Action[] steps)
        {
            var queue = new Queue<Action>(steps);
            Exception failure = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += (s, e) =>
                {
                    // Ticks after the last step do nothing until start returns.
                    if (queue.Count == 0) return;
                    var step = queue.Dequeue();
                    m_general.BeginInvoke(new Action(() =>
                    {
                        try { step(); }
                        catch (Exception ex)
                        {
                            // Only the first failure is kept.
                            failure = failure ?? ex;
                            // Closing every modal form lets start return instead of waiting
                            // forever for steps that will not come.
                            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) form.Close();
                        }
                    }));
                };
                timer.Start();
                // This blocks in the modal loop until the last screen closes. The timer ticks run
                // inside that loop.
                start();
            }
            if (failure != null) throw new Exception("Step failed", failure);
            // A screen that closed early leaves steps queued, and this assert fails.
            Assert.Empty(queue);
        }

        private static void WaitFor(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                // Pumping messages on this thread lets posted work and timers run while waiting,
                // for up to 10 seconds.
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Asserted again, so that a timeout fails the test.
            Assert.True(done());
        }

        [Fact]
        public void HaulListShowsTheRouteAndTheSelectedPointEnablesItsButtons()
        {
            var haul = m_general.HaulForm;
            haul.CurrentRouteData = Route();
            var buttons = new[] { "ConfirmButton", "SendSMSButton", "RollbackButton" };
            var enabled = new List<string>();

            Drive(() => m_general.ShowForm(GeneralForm.Forms.HaulForm),
                () => enabled.Add(string.Join(",", buttons.Select(b => Find(haul, b).Enabled ? "1" : "0"))),
                () => Tap(haul.Deliveries, 50),
                () => enabled.Add(string.Join(",", buttons.Select(b => Find(haul, b).Enabled ? "1" : "0"))),
                () => Tap(haul.Deliveries, 150),
                () => enabled.Add(string.Join(",", buttons.Select(b => Find(haul, b).Enabled ? "1" : "0"))),
                () => Click(haul, "ScrollDown"),
                () => Tap(haul.Deliveries, 230),
                () => enabled.Add(string.Join(",", buttons.Select(b => Find(haul, b).Enabled ? "1" : "0")) + (Find(haul, "ActualRouteButton").Enabled ? ";route" : "")),
                () => Click(haul, "CancelButton"));

            var items = Items(haul.Deliveries).Cast<KListRouteItem>().ToList();
            Assert.Equal(new[] { 1, 2, 3 }, items.Select(i => i.Index));
            // A point with no State set shows as "_".
            Assert.Equal("_,_,B", string.Join(",", items.Select(i => i.State)));
            // The warehouse shows its Description. Other points show their Text after a prefix, or
            // a fixed placeholder when Text is missing.
            Assert.Equal(new[] { "Склад", "Адрес: ул. Ленина, 1", "Адрес: [Ошибка передачи информации]" },
                items.Select(i => (string)typeof(KListItem).GetField("m_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(i)));
            // Nothing selected; the warehouse can only be rolled back; a new point can do all; a visited one nothing.
            Assert.Equal(new[] { "0,0,0", "0,0,1", "1,1,1", "0,0,0;route" }, enabled);
            Assert.Same(haul.CurrentRouteData.RoutePoints[2], haul.Deliveries.SelectedItem.Value);
        }

        [Fact]
        public void DragMovesTheListOnAfterReleaseNoFasterThanMaxVelocityAndATapSelects()
        {
            var haul = m_general.HaulForm;
            haul.CurrentRouteData = new Route { RoutePoints = Enumerable.Range(1, 8).Select(i => new RoutePoint { Index = i, Text = "Дом " + i }).ToArray() };
            haul.Show();
            var list = haul.Deliveries;
            Func<string, object> field = name => typeof(KListControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);

            // Press at 200 and move up to 100 in steps of 20 px. The 10 ms gaps give the list a
            // velocity to carry on with.
            Mouse(list, "OnMouseDown", 200);
            for (int y = 180; y >= 100; y -= 20)
            {
                Thread.Sleep(10);
                Mouse(list, "OnMouseMove", y);
            }
            Mouse(list, "OnMouseUp", 100);
            // At release the offset equals the 100 px dragged.
            Assert.Equal(100, (int)field("m_offset"));
            // The offset is read only after the coasting timer has stopped.
            WaitFor(() => !((System.Windows.Forms.Timer)field("m_timer")).Enabled);

            // Each tick slows the list by a tenth from at most MaxVelocity (15): 135 pixels at most.
            int offset = (int)field("m_offset");
            // 100 from the drag plus up to 135 from coasting gives at most 235.
            Assert.InRange(offset, 150, 235);
            Assert.Null(list.SelectedItem);
            Tap(list, 10);
            // Rows are 100 px high, so a tap at y 10 hits row (offset + 10) / 100. For example,
            // offset 180 selects row 1.
            Assert.Same(haul.CurrentRouteData.RoutePoints[(offset + 10) / 100], list.SelectedItem.Value);
        }

        [Fact]
        public void LogoIsDraggedLeftAndUp()
        {
            var logo = Find(m_general, "Logo");
            m_general.Location = new Point(200, 200);
            // Press at (50, 50) and move to (30, 30). The form moves by the same -20 on both axes,
            // and the new position is stored in Config.
            Mouse(logo, "OnMouseDown", 50, 50);
            Mouse(logo, "OnMouseMove", 30, 30);

            Assert.Equal(new Point(180, 180), m_general.Location);
            Assert.Equal(new Point(180, 180), Config.GeneralFormPosition);
        }

        [Fact]
        public void WarningFormDrawsTextSetAfterItsFirstPaint()
        {
            string drawn = NativeErrors(() =>
            {
                using (var warning = new WarningForm { WarningText = "Обновление маршрута" })
                {
                    warning.Show();
                    // Refresh paints synchronously, so the first text is drawn before it is
                    // replaced.
                    warning.Refresh();
                    warning.WarningText = "Удаление маршрута";
                    warning.Refresh();
                }
            });
            Assert.Contains("DrawText \"Обновление маршрута\"", drawn);
            Assert.Contains("DrawText \"Удаление маршрута\"", drawn);
        }

        /// <summary>
        /// These calls use libc, so they need a platform where libc loads.
        /// </summary>
        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int target);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// What native code (the coredll stand-in) writes to stderr while action runs.
        /// </summary>
        private static string NativeErrors(Action action)
        {
            string file = Path.Combine(Path.GetTempPath(), "dw-stderr-" + Guid.NewGuid().ToString("N"));
            // The original stderr is saved so that it can be restored afterwards.
            int saved = dup(2);
            using (var stream = new FileStream(file, FileMode.Create))
            {
                // Native code writes to descriptor 2 directly, so it is redirected at that level.
                // Console.SetError would not catch it.
                dup2((int)stream.SafeFileHandle.DangerousGetHandle(), 2);
                try { action(); }
                finally { dup2(saved, 2); close(saved); }
            }
            // The file is read only after the stream is closed.
            string text = File.ReadAllText(file);
            File.Delete(file);
            return text;
        }

        [Theory]
        [InlineData("ConfirmButton", typeof(RoutePointVisiting), State.B)]
        [InlineData("RollbackButton", typeof(RoutePointCanseling), State.X)]
        public void ConfirmAndRollbackAskThenSendTheirServiceMessage(string button, Type messageType, State state)
        {
            var haul = m_general.HaulForm;
            haul.CurrentRouteData = Route();

            Drive(() => m_general.ShowForm(GeneralForm.Forms.HaulForm),
                () => Tap(haul.Deliveries, 150),
                () => Click(haul, button),
                () => Click(Open<CustomMessageBox>(), "NoButton"),
                () => Click(haul, button),
                () => Click(Open<CustomMessageBox>(), "YesButton"));
            // The route is cached last, after the message is queued and the list updated.
            WaitFor(() => DataBase.Execute<string>("SELECT Value FROM Cache WHERE Id = 'DISPLAYING_ROUTE'") != null);

            var message = (RoutePointOperation)Assert.Single(m_manager.m_serviceMessages);
            Assert.IsType(messageType, message);
            Assert.Equal("p2", message.RoutePointId);
            Assert.Equal("h1", message.HaulId);
            // Row 1 is p2, the point selected by the tap at 150.
            Assert.Equal(state, ((KListRouteItem)Items(haul.Deliveries)[1]).State);
            Assert.False(haul.Visible);
            Assert.True(m_general.Visible);
        }

        [Fact]
        public void MessageChosenInMessagesFormIsSent()
        {
            var sent = new List<Message>();
            m_general.MessageSended = sent.Add;
            Config.Messages = Config.Messages.Concat(new[] { new Message { Id = "m3", Text = "Поломка" } }).ToList();
            // The list is rebuilt so that MessagesForm shows m3.
            m_general.UpdateMessagesList();

            Drive(() => m_general.ShowForm(GeneralForm.Forms.MessagesForm),
                () => Tap(Open<MessagesForm>().Messages, 175),
                () => Click(Open<MessagesForm>(), "SendButton"));

            Assert.Equal("m3", Assert.Single(sent).Id);
            Assert.True(m_general.Visible);
        }

        [Fact]
        public void SmsIsSentWithTheSelectedPointsDeliveryId()
        {
            var haul = m_general.HaulForm;
            haul.CurrentRouteData = Route();
            var sent = new List<string>();
            m_general.SMSMessageSended += (message, delivery) => sent.Add(message.Id + "/" + delivery);

            Drive(() => m_general.ShowForm(GeneralForm.Forms.HaulForm),
                () => Tap(haul.Deliveries, 150),
                () => Click(haul, "SendSMSButton"),
                () => Tap(haul.SmsForm.Messages, 30),
                () => Click(haul.SmsForm, "SendButton"),
                () => Click(haul, "CancelButton"));

            // d2 is the DeliveryId of p2, the point the tap selected.
            Assert.Equal(new[] { "s1/d2" }, sent);
        }

        [Fact]
        public void SettingsMarkTheBadFieldAndSaveGoodOnesRaisingSettingsChanged()
        {
            int changed = 0;
            m_general.SettingsChanged = () => changed++;
            var colors = new List<Color>();
            Func<string, TextBox> box = name => (TextBox)Find(Open<SettingsForm>(), name);

            Drive(() => m_general.ShowForm(GeneralForm.Forms.MessagesForm),
                () => Click(Open<MessagesForm>(), "SettingsButton"),
                () => { box("Server").Text = "127.0.0.1"; box("Port").Text = "50x"; Click(Open<SettingsForm>(), "OkButton"); },
                () =>
                {
                    colors.AddRange(new[] { "Port", "BaudRate", "PollingInterval" }.Select(n => box(n).BackColor));
                    // This closes the newest open form, left on top by the rejected OK.
                    // SettingsForm stays open for the next step.
                    Application.OpenForms.Cast<Form>().Last().Close();
                },
                () => { box("Port").Text = "5055"; Click(Open<SettingsForm>(), "OkButton"); },
                () => Click(Open<MessagesForm>(), "CloseButton"));

            Assert.Equal(new[] { Color.Pink, Color.White, Color.White }, colors);
            // The rejected OK raises nothing. Only the second OK counts.
            Assert.Equal(1, changed);
            Assert.Equal("127.0.0.1", Config.Settings.Server);
            Assert.Equal(5055, Config.Settings.Port);
            // PollingInterval was never edited and keeps its default.
            Assert.Equal(1000, Config.Settings.PollingInterval);
        }
    }
}
