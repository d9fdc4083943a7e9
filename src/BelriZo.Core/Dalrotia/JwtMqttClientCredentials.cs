/*
 * Supplies MQTT credentials: user name Bearer and a password of UTF-8 bytes from a constant
 * string.
 */
using MQTTnet.Client.Options;
using BelriZo.Core;

namespace BelriZo.Core.Dalrotia
{
	internal class JwtMqttClientCredentials : IMqttClientCredentials
	{
		public string Username { get; } = "Bearer";
		
		public byte[] Password
		{
			get { return System.Text.Encoding.UTF8.GetBytes("insert token here"); }
		}
	}
}
