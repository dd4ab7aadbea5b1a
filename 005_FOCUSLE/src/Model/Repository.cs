/*
 * Binds the generic JSON repository to the settings and calibration models, each taking only a
 * file path and logger.
 */
using System.Text.Json;
using FOCUSLE.Util;

namespace FOCUSLE.Model
{
    public class AppSettingsRepository : ModelRepository<AppSettings>
    {
        public AppSettingsRepository(string file_path, ILogger logger) : base(file_path, logger)
        {
        }
    }

    public class CalibrationInfoRepository : ModelRepository<CalibrationInfo>
    {
        public CalibrationInfoRepository(string file_path, ILogger logger) : base(file_path, logger)
        {
        }
    }
}
