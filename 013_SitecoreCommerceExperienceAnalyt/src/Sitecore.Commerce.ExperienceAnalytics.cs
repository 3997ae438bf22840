/*
 * Holds a lazily created, process-wide context that stores the reporting currency. The
 * double-checked lock creates a single instance even when the first calls arrive from several
 * threads.
 */
namespace Sitecore.Commerce.ExperienceAnalytics
{
  public class CommerceAnalyticsContext
  {
    private static CommerceAnalyticsContext _context;
    private static object _contextLock = new object();
    private string _reportingCurrency;

    /// <summary>
    /// The setting is read only once, when the instance is built, and falls back to USD, so later
    /// setting changes are not seen.
    /// </summary>
    private CommerceAnalyticsContext() => _reportingCurrency = Sitecore.Configuration.Settings.GetSetting(Constants.KnownSettings.ReportingCurrency, "USD");

    public static CommerceAnalyticsContext Current
    {
      get
      {
        if (_context == null)
        {
          lock (_contextLock)
          {
            if (_context == null)
            {
              _context = new CommerceAnalyticsContext();
            }
          }
        }
        return _context;
      }
    }

    public string ReportingCurrency => _reportingCurrency;
  }
}
