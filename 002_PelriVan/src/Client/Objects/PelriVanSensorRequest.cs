/*
 * Sensor request posted to the /Sensor route; it adds a sensor name, a state and an execution time
 * to the shared fields. Validate requires a name and a state other than NotSet.
 */
using System;
using PelriVan.Client;
using Newtonsoft.Json;

namespace PelriVan.Client.Objects
{
    public class PelriVanSensorRequest : PelriVanBaseRequest
    {
        [JsonIgnore]
        public override string ApiRoute => "/Sensor";

        public string SensorName { get; set; }
        public SensorType SensorType { get; set; }
        public int ExecutionTime { get; set; }

        /// <summary>
        /// NotSet here makes Validate reject a request whose type was never given.
        /// </summary>
        protected PelriVanSensorRequest()
        {
            this.SensorType = SensorType.NotSet;
            this.Language = CodeLanguage.CSharp;
        }

        public PelriVanSensorRequest(string environment, string sensorName, SensorType sensorType, string message) : this()
        {
            Environment = environment;
            this.SensorType = sensorType;
            this.SensorName = sensorName;
            this.Message = message;
        }

        /// <summary>
        /// The checks run in the order environment, name, type, so the exception names the first
        /// value that is missing.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (string.IsNullOrEmpty(this.SensorName))
            {
                throw new Exception("SensorName is not set!");
            }
            if (this.SensorType == SensorType.NotSet)
            {
                throw new Exception("Sensor type is not set! Must be either Success or Failure");
            }
        }

        public static PelriVanSensorRequest Deserialize(string serializedObject)
        {
            return Deserialize<PelriVanSensorRequest>(serializedObject);
        }

        /// <summary>
        /// Stored as given; the handler passes 0 when no time is supplied.
        /// </summary>
        public void AddExecutionTime(int sensorExecutionTime)
        {
            this.ExecutionTime = sensorExecutionTime;
        }

    }
}
