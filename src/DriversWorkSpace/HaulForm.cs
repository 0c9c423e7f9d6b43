/*
 * Shows the current route's points in a scrolling list and lets the driver confirm or cancel a
 * visit to a point, send an SMS about it, or request the route again. The route is loaded at
 * construction from a compressed cache row in the local database, and later replaced through
 * CurrentRouteData or changed in place by VisitRoutePoint. Refresh rebuilds the list, and
 * selecting an item enables the action buttons according to the point's state. Confirm and
 * rollback change the point's state locally, close the form, then send the service message and
 * route update on a thread-pool thread. The SMS flow reuses one SMSForm and raises MessageSended
 * with the chosen message and the point's DeliveryId.
 */
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZALTANO.DriversWorkSpace.Exchange;
using Message = ZALTANO.DriversWorkSpace.Exchange.Message;

namespace ZALTANO.DriversWorkSpace
{
	/// <summary>
	/// Окно манифеста перевозки.
	/// </summary>
	public class HaulForm
		: Form
	{
		#region Константы
		private IContainer components = null;

		#endregion

		#region Поля
		/// <summary>
		/// Taken by Refresh for its whole run, before the SyncRoot of Config.Messages, so
		/// concurrent refreshes cannot interleave clearing and refilling the list.
		/// </summary>
		private object m_syncRefresh = new object();
		#endregion

		#region Конструкторы
		/// <summary>
		/// Конструктор класса <c>HaulForm</c>.
		/// Создает и инициализирует новый экземпляр класса <c>HaulForm</c>.
		/// </summary>
		public HaulForm()
		{
			InitializeComponent();
			// Assigns the field rather than the property, so the list is filled only once, by the
			// Refresh on the next line.
			GetRouteFromDataBase();
			this.Refresh();
		}
		#endregion

		#region Методы
		/// <summary>
		/// Освобождение занятых ресурсов.
		/// </summary>
		/// <param name="disposing">Признак явного освобождения ресурсов.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private Button ActualRouteButton;

		private Scroller.KListControl DeliveryList;

		private Button ScrollUp;
		private Button ScrollDown;
		private Button CancelButton;
		private Button ConfirmButton;
		private Button MessagesButton;
		private Button SendSMSButton;
		private Button RollbackButton;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			CancelButton = new Button();
			ConfirmButton = new Button();
			MessagesButton = new Button();
			SendSMSButton = new Button();
			RollbackButton = new Button();
			ActualRouteButton = new Button();
			ScrollUp = new Button();
			ScrollDown = new Button();
			DeliveryList = new Scroller.KListControl();
			SuspendLayout();
			// 
			// CancelButton
			// 
			CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			CancelButton.BackColor = Color.Black;
			CancelButton.DialogResult = DialogResult.Cancel;
			CancelButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			CancelButton.ForeColor = Color.Lime;
			CancelButton.Location = new Point(542, 250);
			CancelButton.Name = "CancelButton";
			CancelButton.Size = new Size(121, 66);
			CancelButton.TabIndex = 3;
			CancelButton.Text = "Закрыть";
			// 
			// ConfirmButton
			// 
			ConfirmButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ConfirmButton.BackColor = Color.Black;
			ConfirmButton.Enabled = false;
			ConfirmButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			ConfirmButton.ForeColor = Color.Lime;
			ConfirmButton.Location = new Point(376, 250);
			ConfirmButton.Name = "ConfirmButton";
			ConfirmButton.Size = new Size(160, 66);
			ConfirmButton.TabIndex = 2;
			ConfirmButton.Text = "Подтвердить";
			ConfirmButton.Click += new EventHandler(ConfirmButton_Click);
			// 
			// MessagesButton
			// 
			MessagesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			MessagesButton.BackColor = Color.Black;
			MessagesButton.DialogResult = DialogResult.Ignore;
			MessagesButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			MessagesButton.ForeColor = Color.Lime;
			MessagesButton.Location = new Point(4, 250);
			MessagesButton.Name = "MessagesButton";
			MessagesButton.Size = new Size(138, 66);
			MessagesButton.TabIndex = 4;
			MessagesButton.Text = "Сообщения";
			// 
			// SendSMSButton
			// 
			SendSMSButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			SendSMSButton.BackColor = Color.Black;
			SendSMSButton.Enabled = false;
			SendSMSButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			SendSMSButton.ForeColor = Color.Lime;
			SendSMSButton.Location = new Point(148, 250);
			SendSMSButton.Name = "SendSMSButton";
			SendSMSButton.Size = new Size(90, 66);
			SendSMSButton.TabIndex = 8;
			SendSMSButton.Text = "SMS";
			SendSMSButton.Click += new EventHandler(SendSMSButton_Click);
			// 
			// RollbackButton
			// 
			RollbackButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			RollbackButton.BackColor = Color.Black;
			RollbackButton.Enabled = false;
			RollbackButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			RollbackButton.ForeColor = Color.Lime;
			RollbackButton.Location = new Point(244, 250);
			RollbackButton.Name = "RollbackButton";
			RollbackButton.Size = new Size(126, 66);
			RollbackButton.TabIndex = 9;
			RollbackButton.Text = "Отменить";
			RollbackButton.Click += new EventHandler(RollbackButton_Click);
			// 
			// ActualRouteButton
			// 
			ActualRouteButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ActualRouteButton.BackColor = Color.Black;
			ActualRouteButton.Enabled = false;
			ActualRouteButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			ActualRouteButton.ForeColor = Color.Lime;
			ActualRouteButton.Location = new Point(669, 250);
			ActualRouteButton.Name = "ActualRouteButton";
			ActualRouteButton.Size = new Size(128, 66);
			ActualRouteButton.TabIndex = 3;
			ActualRouteButton.Text = "Маршрут";
			ActualRouteButton.Click += new EventHandler(ActualRouteButton_Click);
			// 
			// ScrollUp
			// 
			ScrollUp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			ScrollUp.BackColor = Color.Black;
			ScrollUp.Font = new Font("Tahoma", 28F, FontStyle.Regular);
			ScrollUp.ForeColor = Color.Lime;
			ScrollUp.Location = new Point(754, 0);
			ScrollUp.Name = "ScrollUp";
			ScrollUp.Size = new Size(43, 118);
			ScrollUp.TabIndex = 6;
			ScrollUp.Text = "/\\";
			ScrollUp.Click += new EventHandler(ScrollUp_Click);
			// 
			// ScrollDown
			// 
			ScrollDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ScrollDown.BackColor = Color.Black;
			ScrollDown.Font = new Font("Tahoma", 28F, FontStyle.Regular);
			ScrollDown.ForeColor = Color.Lime;
			ScrollDown.Location = new Point(754, 127);
			ScrollDown.Name = "ScrollDown";
			ScrollDown.Size = new Size(43, 118);
			ScrollDown.TabIndex = 7;
			ScrollDown.Text = "\\/";
			ScrollDown.Click += new EventHandler(ScrollDown_Click);
			// 
			// DeliveryList
			// 
			DeliveryList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			DeliveryList.BackColor = Color.Black;
			DeliveryList.Font = new Font("Tahoma", 40F, FontStyle.Regular);
			DeliveryList.ForeColor = Color.Lime;
			DeliveryList.ItemHeight = 100;
			DeliveryList.ItemWidth = 745;
			DeliveryList.Layout = Scroller.KListControl.KListLayout.Vertical;
			DeliveryList.Location = new Point(3, 3);
			DeliveryList.MaxVelocity = 15;
			DeliveryList.Name = "DeliveryList";
			DeliveryList.Size = new Size(745, 242);
			DeliveryList.TabIndex = 5;
			DeliveryList.SelectedItemChanged += new EventHandler(DeliveryList_SelectedItemChanged);
			// 
			// HaulForm
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			AutoScroll = true;
			AutoScrollMargin = new Size(483, 200);
			BackColor = Color.Black;
			ClientSize = new Size(800, 320);
			ControlBox = false;
			Controls.Add(RollbackButton);
			Controls.Add(SendSMSButton);
			Controls.Add(ScrollDown);
			Controls.Add(ScrollUp);
			Controls.Add(DeliveryList);
			Controls.Add(MessagesButton);
			Controls.Add(ConfirmButton);
			Controls.Add(CancelButton);
			Controls.Add(ActualRouteButton);
			ForeColor = Color.Lime;
			FormBorderStyle = FormBorderStyle.None;
			Location = new Point(0, 0);
			MinimizeBox = false;
			Name = "HaulForm";
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			WindowState = FormWindowState.Maximized;
			Load += new EventHandler(HaulForm_Load);
			ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Обработчик события "Сообщение отправлено".
		/// </summary>
		public event Action<Message, string> MessageSended;

		/// <summary>
		/// Форма отправки SMS сообщения
		/// </summary>

		public SMSForm SmsForm
		{
			get { return m_smsForm; }
		}

		public Action SettingsChanged
		{
			get;
			set;
		}

		#region Свойства
		/// <summary>
		/// Данные текущего маршрута.
		/// </summary>
		public Route CurrentRouteData
		{
			get { return this.m_currentRouteData; }
			// Every assignment rebuilds the list; assigning null empties it and disables the route
			// button.
			set { 
				this.m_currentRouteData = value;
				this.Refresh();
			}
		}

		/// <summary>
		/// Получает список элементов перевозки.
		/// </summary>
		public Scroller.KListControl Deliveries
		{
			get { return this.DeliveryList; }
		}
		#endregion

		private void GetRouteFromDataBase()
		{
			try
			{
				// A null or empty cached value leaves the route null. Only DataException is caught
				// here.
				string cachedRoute = DataBase.Execute<string>(String.Format("SELECT Value FROM Cache WHERE Id = '{0}'", "DISPLAYING_ROUTE"));
				if (!String.IsNullOrEmpty(cachedRoute))
					this.m_currentRouteData = SerializeHelper.DecompressData<Route>(cachedRoute);
			}
			catch (System.Data.DataException ex)
			{
				Log.Add("Ошибка загрузки кешированного маршрута(СУБД).", ex);
				this.m_currentRouteData = null;
			}
		}

		#region Переопределенные методы
		/// <summary>
		/// Метод для обновления данных в табличном представлении рейса.
		/// </summary>
		public override void Refresh()
		{
			lock (m_syncRefresh)
			{
				bool hasUnvisitedPoints = false;
				lock (((System.Collections.ICollection)Config.Messages).SyncRoot)
				{
					DeliveryList.Clear();
					if (m_currentRouteData != null)
					{
						foreach (RoutePoint item in m_currentRouteData.RoutePoints)
						{
							string caption;
							// A non-empty Description is shown as is; otherwise the caption is
							// built from the address text, with a fixed placeholder when Text is
							// null.
							if(item.Description!= null && item.Description.Length > 0)
								caption = item.Description;
							else
								caption = "Адрес: " + (item.Text??"[Ошибка передачи информации]");

							DeliveryList.AddRouteItem(
								caption,
								item.Index,
								item.State,
								item
								);
							// The route button ends up enabled if at least one point is in state
							// `_`; with no route or no points it stays disabled.
							hasUnvisitedPoints |= (item.State == СостояниеПосещенияТочкиМаршрутаСопровождения._);
						}
					}
				}
				this.ActualRouteButton.Enabled = hasUnvisitedPoints;
				base.Refresh();
			}
		}
		#endregion

		private void ConfirmButton_Click(object sender, EventArgs e)
		{
			if (CustomMessageBox.Show("Зафиксировать посещение данной точки доставки?") == DialogResult.OK)
			{
				var message = new RoutePointVisiting();
				SendRoutePointMessage(message, СостояниеПосещенияТочкиМаршрутаСопровождения.B);
			}
		}

		private void RollbackButton_Click(object sender, EventArgs e)
		{
			if (CustomMessageBox.Show("Отменить посещение данной точки доставки?") == DialogResult.OK)
			{
				var message = new RoutePointCanseling();
				SendRoutePointMessage(message, СостояниеПосещенияТочкиМаршрутаСопровождения.X);
			}
		}

		private void SendRoutePointMessage(RoutePointOperation message, СостояниеПосещенияТочкиМаршрутаСопровождения state)
		{
			// Without a selected item, nothing is changed or sent.
			if (DeliveryList.SelectedItem != null)
			{
				try
				{
					var currentRoutePoint = this.DeliveryList.SelectedItem.Value as RoutePoint;
					message.RoutePointId = currentRoutePoint.RoutePointId;
					message.HaulId = currentRoutePoint.HaulId;
					message.SendingTime = DateTime.UtcNow;
					message.SendingTimeSpecified = true;
					// The point's state changes and the list is redrawn before anything is sent,
					// so the display updates at once.
					currentRoutePoint.State = state;
					this.Refresh();

					// The form closes with Cancel whether or not the later send succeeds.
					this.DialogResult = DialogResult.Cancel;
					this.Close();

					// The catch below covers only the steps above; the queued work runs after this
					// method returns, and it reads CurrentRouteData after the form has closed.
					ThreadPool.QueueUserWorkItem((val) =>
					{
						HaulForm.SendServiceMessage(message);
						Program.UpdateRoute(DateTime.UtcNow, this.CurrentRouteData);
					}
					);

				}
				catch (Exception ex)
				{
					Log.Add("Ошибка при подтверждении посещения рейса.", ex);
				}
			}
		}

		private void ActualRouteButton_Click(object sender, EventArgs e)
		{
			// Guards the First() call below against a missing route or an empty point list.
			if (m_currentRouteData != null && m_currentRouteData.RoutePoints.Length > 0)
			{
				try
				{
					// Only the first point's HaulId goes into the request.
					RouteGetRoute requestRoute = new RouteGetRoute()
					{
						HaulId = m_currentRouteData.RoutePoints.First().HaulId
					};
					HaulForm.SendServiceMessage(requestRoute);
				}
				catch (Exception ex)
				{
					Log.Add("Ошибка при пересылке запроса на получения маршрута.", ex);
				}
			}
		}

		private static void SendServiceMessage(ClientServiceMessage message)
		{
			Program.MessageManager.SendServiceMessage(message);
		}

		private void DeliveryList_SelectedItemChanged(object sender, EventArgs e)
		{
			bool itemSelected = this.DeliveryList.SelectedItem != null;
			// All three buttons are switched off first, so clearing the selection, or a value that
			// is not a RoutePoint, leaves them disabled.
			ConfirmButton.Enabled = false;
			SendSMSButton.Enabled = false;
			RollbackButton.Enabled = false;
			if (itemSelected)
			{
				var routePoint = this.DeliveryList.SelectedItem.Value as RoutePoint;
				if (routePoint != null)
				{
					bool isWarehouse = routePoint.IsWarehouse;
					var state = routePoint.State;
					bool readyToBeConfirmed = (state == СостояниеПосещенияТочкиМаршрутаСопровождения._);
					// For example, a warehouse point in state `_` gets Confirm and SMS disabled
					// but Rollback enabled; a point in any other state gets all three disabled.
					ConfirmButton.Enabled = itemSelected && readyToBeConfirmed && !isWarehouse;
					SendSMSButton.Enabled = itemSelected && readyToBeConfirmed && !isWarehouse;
					RollbackButton.Enabled = itemSelected ? readyToBeConfirmed : false;
				}
			}
		}

		private SMSForm m_smsForm = null;

		/// <summary>
		/// Обработчик кнопки Отправить SMS
		/// </summary>
		private void SendSMSButton_Click(object sender, EventArgs e)
		{
			// The SMS form is created on first use and kept, so UpdateSMSMessagesList can refresh
			// it between openings.
			m_smsForm = m_smsForm ?? new SMSForm();

			DialogResult result = m_smsForm.ShowDialog();
			if (result == DialogResult.OK)
			{
				SendSms();
			}
		}

		/// <summary>
		/// Формирует и отсылает SMS сообщение
		/// </summary>
		private void SendSms()
		{
			// Проверить, что сообщение выбрано 
			if (m_smsForm.Messages.SelectedItem != null && this.MessageSended != null)
			{
				// The cast relies on a RoutePoint still being selected, which is the only case in
				// which the SMS button is enabled.
				var itemForRoute = (RoutePoint)this.DeliveryList.SelectedItem.Value;
				this.MessageSended((Message)m_smsForm.Messages.SelectedItem.Value, itemForRoute.DeliveryId);
			}
		}

		private void ScrollDown_Click(object sender, EventArgs e)
		{
			this.Deliveries.ScrollDown();
		}

		private void ScrollUp_Click(object sender, EventArgs e)
		{
			this.Deliveries.ScrollUp();
		}

		/// <summary>
		/// Обработчик события Form_Load
		/// </summary>
		private void HaulForm_Load(object sender, EventArgs e)
		{
			this.Visible = true;
		}

		/// <summary>
		/// Обновить список SMS сообщений
		/// </summary>

		public void UpdateSMSMessagesList()
		{
			// Does nothing until the SMS button has been pressed at least once.
			if (m_smsForm != null)
			{
				m_smsForm.UpdateMessagesList();
			}
		}

		private Route m_currentRouteData;

		/// <summary>
		/// Отмечает точку маршрута с idRoutePoint как посещенную
		/// </summary>
		/// <param name="idRoutePoint">Id точки маршрута</param>
		public void VisitRoutePoint(string idRoutePoint)
		{
			RoutePoint routePoint = null;
			if (m_currentRouteData != null && m_currentRouteData.RoutePoints.Length > 0)
				routePoint = m_currentRouteData.RoutePoints.FirstOrDefault(val => val.RoutePointId == idRoutePoint);
			// Only a point found by id and still in state `_` is moved to V. An unknown id, a
			// missing route or any other state leaves everything as it was, and nothing is saved.
			if (routePoint != null && routePoint.State == СостояниеПосещенияТочкиМаршрутаСопровождения._)
			{
				routePoint.State = СостояниеПосещенияТочкиМаршрутаСопровождения.V;
				this.Refresh();
				// The change is saved only after the list has been refreshed.
				Program.SaveRouteToDB(m_currentRouteData);
			}
		}

		#endregion
	}
}
