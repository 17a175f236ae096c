/*
 * Forwards the four ILogger levels to a log4net logger, mapping Warning to Warn. The Log property
 * configures log4net from the application's XML configuration on first use. Configuration
 * therefore happens when the first message is logged, not when the object is constructed.
 */
using log4net;
using log4net.Config;

namespace MelvaTia
{
        public class Logger : ILogger
		{

			private static readonly ILog _log = LogManager.GetLogger(typeof(Logger));
			private static bool _isInitialized = false;

            public void Debug(string message)
            {
                Log.Debug(message);
            }

            public void Info(string message)
            {
                Log.Info(message);
            }

            public void Warning(string message)
            {
                Log.Warn(message);
            }

            public void Error(string message)
            {
                Log.Error(message);
            }

            private static ILog Log
			{
				get
				{
					if (!_isInitialized)
					{
						XmlConfigurator.Configure();
						_isInitialized = true;
					}
					return _log;
				}
			}
		}
	}
