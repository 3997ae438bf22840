using System;
using System.Data;
using System.Globalization;
using Sitecore.Cintel.Client;
using Sitecore.Cintel.Client.Transformers;
using Sitecore.Cintel.Commons;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// CDP client result set extender.
    /// </summary>
    public class CustomResultSetExtender : ResultSetExtender
    {
        /// <summary>
        /// Result set helper.
        /// </summary>
        private readonly ResultSetHelper _resultSetHelper = ClientFactory.Instance.GetResultSetHelper();

        /// <summary>
        /// Time converter.
        /// </summary>
        private readonly TimeConverter _timeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomResultSetExtender"/> class
        /// </summary>
        public CustomResultSetExtender() : base(ClientFactory.Instance.GetResultSetHelper(), ClientFactory.Instance.GetTimeConverter(), ClientFactory.Instance.GetTextConverter())
        {
            // A second converter from the factory, kept because the base class's copy is not
            // reachable here.
            this._timeConverter = ClientFactory.Instance.GetTimeConverter();
        }

        /// <summary>
        /// Gets the result set helper.
        /// </summary>
        /// <value>The result set helper.</value>
        public ResultSetHelper ResultSetHelper
        {
            get { return this._resultSetHelper; }
        }

        /// <summary>
        /// Formats a decimal amount to currency.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public void AddConnectFormattedCurrency(ResultSet<System.Data.DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            // The lambda runs per row and its return value becomes the new column's value.
            ResultSetHelper.AddColumn(resultSet, sourceColumnName, newColumnName, source =>
            {
                if (source is string)
                {
                    if (!string.IsNullOrWhiteSpace(source as string))
                    {
                        // Expects "amount|code" as written by FormatToCurrencyColumn; a
                        // non-numeric first part makes Convert.ToDecimal throw.
                        string[] data = (source as string).Split('|');
                        decimal amount = Convert.ToDecimal(data[0], CultureInfo.InvariantCulture);

                        // With no pipe the code is empty, so the amount prints with no currency
                        // symbol.
                        return amount.ToCurrency(data.Length >= 2 ? data[1] : string.Empty);
                    }
                    return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.NoCurrencyData);
                }
                // Null, DBNull and non-string values all fall back to the no-data text.
                return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.NoCurrencyData);
            });
        }

        /// <summary>
        /// Formats a duration.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public virtual void AddDurationFromSeconds(ResultSet<System.Data.DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            // Seconds are measured from DateTime.MinValue, so the duration is just the offset;
            // e.g. 90 gives a 1:30 span.
            DateTime minTime = DateTime.MinValue;
            ResultSetHelper.AddColumn(resultSet, sourceColumnName, newColumnName, duration =>
            {
                if (duration is int)
                {
                    return _timeConverter.GetDuration(minTime, minTime.AddSeconds((int)duration));
                }

                // Only int and double are handled; long, decimal or DBNull give an empty string.
                if (duration is double)
                {
                    return _timeConverter.GetDuration(minTime, minTime.AddSeconds((double)duration));
                }

                return string.Empty;
            });
        }

        /// <summary>
        /// Formats a percent value.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public virtual void AddFormattedPercentage(ResultSet<System.Data.DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            ResultSetHelper.AddColumn(resultSet, sourceColumnName, newColumnName, percentage =>
            {
                // Zero is shown as the no-data text, not "0 %", and only float values are
                // formatted.
                if (percentage is float && (float)percentage != 0.0f)
                {
                    float percent = (float)percentage;

                    // A fraction is scaled to percent, e.g. 0.25f gives "25 %".
                    return string.Format(CultureInfo.InvariantCulture, "{0} %", percent * 100);
                }

                return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.NoCurrencyData);
            });
        }

        /// <summary>
        /// Formats time.
        /// </summary>
        /// <param name="resultSet">The result set.</param>
        /// <param name="sourceColumnName">The source column name.</param>
        /// <param name="newColumnName">The new column name.</param>
        public virtual void CommerceAddFormattedTime(ResultSet<System.Data.DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            ResultSetHelper.AddColumn(resultSet, sourceColumnName, newColumnName, eventTime =>
            {
                // Non-DateTime values, including DBNull, get the no-data text.
                if (eventTime is DateTime)
                {
                    return _timeConverter.FormatDateTime((DateTime)eventTime);
                }
                else
                {
                    return CommerceReportContext.Current.GetTextFromSitecore(ReportConstants.TextParameters.NoCurrencyData);
                }
            });
        }
    }
}
