using System;

namespace ZALTANO.Monitoring.DriversWorkSpace
{
    /// <summary>
    /// Одно показание навигационного приемника.
    /// </summary>
    public class MonitoringData
    {
        /// <summary>
        /// Время показания (UTC).
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Широта в градусах, к северу положительная.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Долгота в градусах, к востоку положительная.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Скорость, км/ч.
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Курс в градусах от севера.
        /// </summary>
        public double Course { get; set; }
    }
}
