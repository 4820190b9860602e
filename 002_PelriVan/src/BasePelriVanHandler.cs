/*
 * Gives each concrete handler type one lazily created instance and turns error and sensor calls
 * into filled requests sent through the inherited SubmitAsync. A subclass supplies the
 * environment, credentials, user name and application version, while the virtual hooks for device,
 * OS, role and custom values may keep their defaults. LogErrorAsync and LogSensorAsync build their
 * request and run FillBaseValues to attach system info, an optional exception, merged custom
 * values and user info, then submit it. The hooks are called again on every log call, so their
 * values are read at send time and not cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using PelriVan.Client;
using PelriVan.Client.Objects;

namespace PelriVan
{
    public abstract class BasePelriVanHandler<T> : BasePelriVanClient where T : BasePelriVanHandler<T>, new()
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each handler subclass T
        /// holds its own instance.
        /// </summary>
        private static T _instance;
        private static string _lock = "PelriVan.BasePelriVanHandler";

        /// <summary>
        /// Must differ from the NOT_SET text, otherwise every request fails validation in
        /// SubmitAsync.
        /// </summary>
        public abstract string Environment { get; }

        protected abstract PelriVanCredentials GetPelriVanCredentials();

        protected abstract string GetUserName();

        protected abstract string GetApplicationVersion();

        /// <summary>
        /// Double-checked locking: the inner null test stops two threads that both saw null from
        /// each creating an instance. The new() constraint guarantees T has the public
        /// parameterless constructor used here.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new T();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// A null role is dropped by the null-value filter in AddUserInfo, so no role entry is
        /// sent.
        /// </summary>
        protected virtual string GetUserRole() => null;

        /// <summary>
        /// A culture name such as en-US, sent as RegionalSettings.
        /// </summary>
        protected virtual string GetRegionalSettings() => CultureInfo.CurrentCulture.ToString();

        /// <summary>
        /// Logical processor count as text, e.g. "8" on a machine with eight logical processors.
        /// </summary>
        protected virtual string GetCores() => System.Environment.ProcessorCount.ToString();

        /// <summary>
        /// Goes to MachineName on the request, not into the system info dictionary.
        /// </summary>
        protected virtual string GetDeviceName() => null;

        protected virtual string GetOs() => null;

        protected virtual string GetOsVersion() => null;

        protected virtual string GetModelName() => null;

        protected virtual string GetDevice() => null;

        protected virtual Dictionary<string, string> GetCustomValue()
        {
            return null;
        }

        protected virtual CodeLanguage GetCodeLanguage() => CodeLanguage.CSharp;

        public virtual async Task<PelriVanResponse> LogErrorAsync(Exception exception = null, string subject = null, Dictionary<string, string> customValues = null)
        {
            return await this.SubmitAsync(GetPelriVanCredentials(), CreateErrorRequest(exception, subject, customValues));
        }

        /// <summary>
        /// An empty sensorName or SensorType.NotSet makes SubmitAsync throw during validation
        /// instead of returning a failed response.
        /// </summary>
        public virtual async Task<PelriVanResponse> LogSensorAsync(string sensorName, SensorType sensorType, string message = null, int? executionTime = null, Exception exception = null, Dictionary<string, string> customValues = null)
        {
            return await this.SubmitAsync(GetPelriVanCredentials(), CreateSensorRequest(sensorName, sensorType, message, executionTime, exception, customValues));
        }

        protected PelriVanSensorRequest CreateSensorRequest(string sensorName, SensorType sensorType, string message, int? executionTime, Exception exception, Dictionary<string, string> customValues)
        {
            var sensorRequest = new PelriVanSensorRequest(this.Environment, sensorName, sensorType, message);
            // A missing execution time is sent as 0.
            sensorRequest.AddExecutionTime(executionTime ?? 0);
            FillBaseValues(sensorRequest, exception, customValues);
            return sensorRequest;
        }

        protected PelriVanErrorRequest CreateErrorRequest(Exception exception = null, string subject = null, Dictionary<string, string> customValues = null)
        {
            var errorRequest = new PelriVanErrorRequest(this.Environment, MessageType.Error);
            FillBaseValues(errorRequest, exception, customValues);
            // Runs after FillBaseValues because AddException on an error request sets Subject from
            // the innermost exception message. A non-blank subject given here replaces that
            // message, and a blank one keeps it.
            if (!string.IsNullOrWhiteSpace(subject))
                errorRequest.AddSubject(subject);
            return errorRequest;
        }

        private void FillBaseValues<R>(R pelriVanBaseRequest, Exception exception, Dictionary<string, string> customValues) where R : PelriVanBaseRequest
        {
            var systemInfo = new Dictionary<string, string>();
            // Null hook results are kept in this dictionary but skipped by AddSystemInfo, so only
            // supplied values reach the request.
            systemInfo.Add(ClientConstants.KEY_SYSTEM_INFO_OS, GetOs());
            systemInfo.Add(ClientConstants.KEY_SYSTEM_INFO_OS_VERSION, GetOsVersion());
            systemInfo.Add(ClientConstants.KEY_SYSTEM_INFO_DEVICE, GetDevice());
            // The device-name key takes GetModelName, while GetDeviceName feeds MachineName
            // through AddSystemInfo below.
            systemInfo.Add(ClientConstants.KEY_SYSTEM_INFO_DEVICE_NAME, GetModelName());
            systemInfo.Add(ClientConstants.KEY_SYSTEM_INFO_CORES, GetCores());
            pelriVanBaseRequest.AddSystemInfo(GetApplicationVersion(), GetDeviceName(), GetRegionalSettings(), systemInfo);
            if (exception != null)
                pelriVanBaseRequest.AddException(exception);
            pelriVanBaseRequest.AddCustomValues(GetAllCustomValue(customValues));
            var userInfo = new Dictionary<string, string>();
            userInfo.Add(ClientConstants.KEY_USER_ROLE, GetUserRole());
            // For error requests the user name is stored in LoggedInUser instead of the user
            // values list.
            pelriVanBaseRequest.AddUserInfo(GetUserName(), userInfo);
        }

        /// <summary>
        /// Example: subclass values {a:1, b:2} and call values {b:3, c:null} give {a:1, b:3}; c is
        /// dropped because null call values are skipped.
        /// </summary>
        private Dictionary<string, string> GetAllCustomValue(Dictionary<string, string> customValues)
        {
            // A copy of the subclass dictionary, so one it keeps is never changed; a per-call value
            // replaces the subclass value of the same key.
            Dictionary<string, string> allCustomValues = GetCustomValue()?.ToDictionary(i => i.Key, i => i.Value);
            if (allCustomValues == null)
                allCustomValues = new Dictionary<string, string>();

            if (customValues != null)
            {
                foreach (KeyValuePair<string, string> pair in customValues.Where(i => i.Value != null))
                {
                    allCustomValues[pair.Key] = pair.Value;
                }
            }
            
            return allCustomValues;
        }

    }
}
