// Stand-in for MQTTnet 3's MQTTnet.Client.Options.IMqttClientCredentials (not served any more):
// only the members that BelriZo.Core's JwtMqttClientCredentials implements.
namespace MQTTnet.Client.Options
{
    public interface IMqttClientCredentials
    {
        string Username { get; }

        byte[] Password { get; }
    }
}
