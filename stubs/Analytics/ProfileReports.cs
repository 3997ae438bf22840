// Stand-in for the host's contact profile reports: report args and processor bases, result sets, view fields,
// notifications, the client-side result-set helpers, and the report run itself, which runs a view's pipeline as
// configured under experienceProfile/views (<view name pipeline transformer/>) and hands the result to its transformer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using Sitecore.Cintel.Client;
using Sitecore.Cintel.Client.Transformers;
using Sitecore.Cintel.Commons;
using Sitecore.Cintel.Endpoint.Transfomers;
using Sitecore.Cintel.Reporting.Processors;
using Sitecore.Configuration;
using Sitecore.Pipelines;

namespace Sitecore.Cintel.Commons
{
    public class ResultSetData<T>
    {
        public IDictionary<string, T> Dataset { get; } = new Dictionary<string, T>();
    }

    public class ResultSet<T>
    {
        public ResultSetData<T> Data { get; } = new ResultSetData<T>();
    }

    public enum NotificationTypes
    {
        Information,
        Warning,
        Error,
    }

    public class NotificationMessage
    {
        public int Id { get; set; }

        public NotificationTypes MessageType { get; set; }

        public string Text { get; set; }
    }

    public interface IResultTransformer<T>
    {
        object Transform(ResultSet<T> resultSet);
    }
}

namespace Sitecore.Cintel.Endpoint.Transfomers
{
    public interface IIntelResultTransformer
    {
        object Transform(ResultSet<DataTable> resultSet);
    }
}

namespace Sitecore.Cintel.Reporting
{
    public class ReportParameters
    {
        public Guid ContactId { get; set; }

        public string ViewName { get; set; }

        public string ViewEntityId { get; set; }

        public IDictionary<string, object> AdditionalParameters { get; } = new Dictionary<string, object>();
    }

    public class ReportProcessorArgs : PipelineArgs
    {
        public ReportProcessorArgs(ReportParameters reportParameters)
        {
            this.ReportParameters = reportParameters;
        }

        public ReportParameters ReportParameters { get; private set; }

        public DataTable QueryResult { get; set; }

        public DataTable ResultTableForView { get; set; }

        public ResultSet<DataTable> ResultSet { get; } = new ResultSet<DataTable>();
    }

    /// <summary>
    /// A column of a view: its name and the type of its values.
    /// </summary>
    public class ViewField<T>
    {
        public ViewField(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public DataColumn ToColumn()
        {
            return new DataColumn(this.Name, typeof(T));
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// The table of one view and the notifications its processors logged.
    /// </summary>
    public class ViewResult
    {
        public DataTable Table { get; set; }

        public List<NotificationMessage> Notifications { get; set; }
    }

    public static class ProfileReports
    {
        /// <summary>
        /// Runs the view's pipeline for the contact (and the entity a dialog shows), then its transformer.
        /// </summary>
        public static ViewResult Run(Guid contactId, string viewName, string viewEntityId)
        {
            var view = (XmlElement)ConfigReader.Root.SelectSingleNode("experienceProfile/views/view[@name='" + viewName + "']");
            if (view == null)
                throw new InvalidOperationException("Unknown view: " + viewName);
            var args = new ReportProcessorArgs(new ReportParameters { ContactId = contactId, ViewName = viewName, ViewEntityId = viewEntityId });
            CorePipeline.Run(view.GetAttribute("pipeline"), args);
            ((IIntelResultTransformer)Activator.CreateInstance(Factory.GetType(view.GetAttribute("transformer")))).Transform(args.ResultSet);
            DataTable table;
            args.ResultSet.Data.Dataset.TryGetValue(viewName, out table);
            return new ViewResult { Table = table, Notifications = ReportProcessorBase.TakeNotifications(viewName) };
        }
    }
}

namespace Sitecore.Cintel.Reporting.Processors
{
    public abstract class ReportProcessorBase
    {
        private static readonly List<KeyValuePair<string, NotificationMessage>> Notifications = new List<KeyValuePair<string, NotificationMessage>>();

        public virtual void Process(ReportProcessorArgs args)
        {
        }

        public static void LogNotificationForView(string viewName, NotificationMessage message)
        {
            lock (Notifications)
                Notifications.Add(new KeyValuePair<string, NotificationMessage>(viewName, message));
        }

        /// <summary>
        /// The notifications logged for the view so far, which are then forgotten.
        /// </summary>
        public static List<NotificationMessage> TakeNotifications(string viewName)
        {
            lock (Notifications)
            {
                var taken = Notifications.Where(n => n.Key == viewName).Select(n => n.Value).ToList();
                Notifications.RemoveAll(n => n.Key == viewName);
                return taken;
            }
        }
    }

    /// <summary>
    /// The query step of a view pipeline: runs the view's query pipeline on the same args.
    /// </summary>
    public class ExecuteQuery : ReportProcessorBase
    {
        public string QueryPipeline { get; set; }

        public override void Process(ReportProcessorArgs args)
        {
            CorePipeline.Run(this.QueryPipeline, args);
        }
    }
}

namespace Sitecore.Cintel.Client
{
    public class ClientFactory
    {
        public static ClientFactory Instance { get; } = new ClientFactory();

        public ResultSetHelper GetResultSetHelper()
        {
            return new ResultSetHelper();
        }

        public TimeConverter GetTimeConverter()
        {
            return new TimeConverter();
        }

        public TextConverter GetTextConverter()
        {
            return new TextConverter();
        }
    }
}

namespace Sitecore.Cintel.Client.Transformers
{
    public class ResultSetHelper
    {
        /// <summary>
        /// Fills the new column from the source column in every table of the result set that has the
        /// source column; other tables are left alone.
        /// </summary>
        public void AddColumn(ResultSet<DataTable> resultSet, string sourceColumnName, string newColumnName, Func<object, object> convert)
        {
            foreach (var table in resultSet.Data.Dataset.Values.Where(t => t != null && t.Columns.Contains(sourceColumnName)))
            {
                if (!table.Columns.Contains(newColumnName))
                    table.Columns.Add(newColumnName, typeof(object));
                foreach (DataRow row in table.Rows)
                    row[newColumnName] = convert(row[sourceColumnName]) ?? DBNull.Value;
            }
        }
    }

    /// <summary>
    /// Times as the context language writes them.
    /// </summary>
    public class TimeConverter
    {
        public string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString("g", Context.Language.CultureInfo);
        }

        public string GetDuration(DateTime start, DateTime end)
        {
            var span = (end - start).Duration();
            return span.ToString(span.Days > 0 ? @"d\.hh\:mm\:ss" : @"hh\:mm\:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The client's texts; the views here pass it on without using it.
    /// </summary>
    public class TextConverter
    {
    }

    public class ResultSetExtender
    {
        private readonly ResultSetHelper helper;
        private readonly TimeConverter timeConverter;

        public ResultSetExtender(ResultSetHelper resultSetHelper, TimeConverter timeConverter, TextConverter textConverter)
        {
            this.helper = resultSetHelper;
            this.timeConverter = timeConverter;
        }

        public void AddFormattedTime(ResultSet<DataTable> resultSet, string sourceColumnName, string newColumnName)
        {
            this.helper.AddColumn(resultSet, sourceColumnName, newColumnName, v => v is DateTime ? this.timeConverter.FormatDateTime((DateTime)v) : string.Empty);
        }

        /// <summary>
        /// Adds "Recency": how long ago the time in the source column was.
        /// </summary>
        public void AddRecency(ResultSet<DataTable> resultSet, string sourceColumnName)
        {
            this.helper.AddColumn(resultSet, sourceColumnName, "Recency", v => v is DateTime ? this.timeConverter.GetDuration((DateTime)v, DateTime.Now) : string.Empty);
        }
    }
}
