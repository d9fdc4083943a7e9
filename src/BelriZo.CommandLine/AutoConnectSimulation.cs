/*
 * Simulates an auto-connect client against the AutoConnectPullInterface gRPC service: it
 * repeatedly pulls the next command for a session and user, then carries that command out. The
 * shared state is _state, where null means a pull is due; every handled command sets it back to
 * null, so pulls and command executions alternate. The identifier returned with each pulled
 * command is kept and sent with that command's follow-up call. The XML sent by DeliverDatabase
 * lives in a static field that a RetrieveAndPersistDatabase reply overwrites, so later deliveries
 * send back what the server last returned.
 */
using System;
using System.Threading;
using Serilog;
using BelriZo.Service;
using static BelriZo.Service.PullCommandReply.Types;

namespace BelriZo.CommandLine
{
	/// <summary>
	/// RunSimulation blocks the calling thread for good and is left only when a client call throws,
	/// since nothing here catches exceptions.
	/// </summary>
	public class AutoConnectSimulation
	{
		/// <summary>
		/// Command received by the last pull and not yet carried out, or null when the next loop
		/// pass must pull.
		/// </summary>
		private CommandType? _state;
		/// <summary>
		/// Identifier the server returned with the pending command; the DeliverDatabase,
		/// RetrieveDatabase and RetrieveSettings requests echo it instead of a newly generated
		/// identifier.
		/// </summary>
		private PullIdentifier _currentPullIdent;

		/// <summary>
		/// Static, so every instance in the process shares one counter; GeneratePullIdent
		/// post-increments it, so the first pull request carries 0, the next 1, and so on.
		/// </summary>
		private static int PullIndex = 0;

		/// <summary>
		/// Static and not readonly: this is the XML payload sent by DeliverDatabase. Because a
		/// RetrieveAndPersistDatabase reply replaces it, the current value is shared by all
		/// instances and lasts for the life of the process.
		/// </summary>
		private static string DatabaseStructure = @"<?xml version=""1.0""?>
<RootEntity xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <MapList>
    <MatchingMapAdditionalPrinters>
      <ID>{4B4F0FE7-DF91-4C94-B266-3E80BCF4A0F9}</ID>
      <SpecifiesDefaultPrinter>0</SpecifiesDefaultPrinter>
      <UserOrGroupName>9106c779-1db0-4b9a-83e8-7b38ded5ce7f</UserOrGroupName>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <MACAddress>%</MACAddress>
      <ClientName>%</ClientName>
      <TargetGroupReference>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</TargetGroupReference>
      <Order>0</Order>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.1289377+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </MatchingMapAdditionalPrinters>
  </MapList>
  <DpmList>
    <MatchingDynamicPrinterMatrix>
      <ID>{04ECE2BE-55C2-4A8F-A454-986F10EC2CB2}</ID>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <Order>0</Order>
      <ClientName>%</ClientName>
      <DriverName>%</DriverName>
      <PrinterName>%</PrinterName>
      <ClassName>%</ClassName>
      <UserOrGroupName>9106c779-1db0-4b9a-83e8-7b38ded5ce7f</UserOrGroupName>
      <BitmaskSettings>7937</BitmaskSettings>
      <TargetString>%driverName%||TP Output Gateway!CS_EFA_%sessionId%:</TargetString>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.1358797+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </MatchingDynamicPrinterMatrix>
    <MatchingDynamicPrinterMatrix>
      <ID>{147C2C72-249C-4D4E-8A88-7714BD526CE3}</ID>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <Order>1</Order>
      <ClientName>%</ClientName>
      <DriverName>%</DriverName>
      <PrinterName>%</PrinterName>
      <ClassName>%</ClassName>
      <UserOrGroupName>9106c779-1db0-4b9a-83e8-7b38ded5ce7f</UserOrGroupName>
      <BitmaskSettings>7954</BitmaskSettings>
      <TargetString>TPPS!CS_EFA_%sessionId%:</TargetString>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.136034+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </MatchingDynamicPrinterMatrix>
    <MatchingDynamicPrinterMatrix>
      <ID>{6F2D7C79-C292-420F-9062-556D979ECD2F}</ID>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <Order>44</Order>
      <ClientName>%</ClientName>
      <DriverName>%</DriverName>
      <PrinterName>VMware Horizon Printer</PrinterName>
      <ClassName>%</ClassName>
      <UserOrGroupName>%</UserOrGroupName>
      <BitmaskSettings>6671</BitmaskSettings>
      <TargetString>TPMG!TPVM:</TargetString>
      <Comment />
    </MatchingDynamicPrinterMatrix>
    <MatchingDynamicPrinterMatrix>
      <ID>{BD5F9871-8514-414A-85B8-E1EBB0D8760E}</ID>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <Order>45</Order>
      <ClientName>%</ClientName>
      <DriverName>%</DriverName>
      <PrinterName>%</PrinterName>
      <ClassName>%</ClassName>
      <UserOrGroupName>%</UserOrGroupName>
      <BitmaskSettings>6671</BitmaskSettings>
      <TargetString>TPOG!TPVM:</TargetString>
      <Comment />
    </MatchingDynamicPrinterMatrix>
    <MatchingDynamicPrinterMatrix>
      <ID>{8EBA09A6-448F-429E-A072-75CA906194C2}</ID>
      <AddressRangeGroupReference>%</AddressRangeGroupReference>
      <Order>46</Order>
      <ClientName>%</ClientName>
      <DriverName>%</DriverName>
      <PrinterName>%</PrinterName>
      <ClassName>%</ClassName>
      <UserOrGroupName>%</UserOrGroupName>
      <BitmaskSettings>6671</BitmaskSettings>
      <TargetString>TPPS!TPVM:</TargetString>
      <Comment />
    </MatchingDynamicPrinterMatrix>
  </DpmList>
  <ServerAddressList />
  <AddressRangeList>
    <AddressRangeGroup>
      <ID>{252D4522-951C-4370-B07E-7B19020E6B52}</ID>
      <Name>%</Name>
      <Addresses>
        <AddressRange>
          <ID>{2CC18ECA-6BBB-45B1-B57C-80B29FDA5A79}</ID>
          <Order>1</Order>
          <ProtoIPv4>0</ProtoIPv4>
          <Value>*</Value>
          <Comment />
        </AddressRange>
      </Addresses>
      <Comment />
    </AddressRangeGroup>
    <AddressRangeGroup>
      <ID>{3B605C34-2BB6-44A4-86BC-CACEFB824173}</ID>
      <Name>%</Name>
      <Addresses>
        <AddressRange>
          <ID>{7048AC40-7C96-465A-B411-E55B339A1C86}</ID>
          <Order>0</Order>
          <ProtoIPv4>0</ProtoIPv4>
          <Value>*</Value>
          <Comment />
        </AddressRange>
      </Addresses>
      <Comment />
    </AddressRangeGroup>
  </AddressRangeList>
  <TargetList>
    <TargetGroup>
      <ID>{7BA3A5DA-E069-4CBA-AE01-9F3511F20422}</ID>
      <Name>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</Name>
      <Targets>
        <Target>
          <ID>{1999BC8D-0233-4DFB-8EC0-0C84D0DDFCAD}</ID>
          <IsDefaultPrinter>1</IsDefaultPrinter>
          <TargetString>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</TargetString>
          <SessionPrinterName>test_bla_212312321</SessionPrinterName>
          <PrinterModel>TP Output Gateway</PrinterModel>
          <IsColor>0</IsColor>
          <IsDuplex>0</IsDuplex>
          <PrinterLocation />
          <PrinterComment />
          <Comment />
        </Target>
      </Targets>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.1283964+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </TargetGroup>
    <TargetGroup>
      <ID>{B07FB520-6530-45CE-B0D6-791B6A042FBA}</ID>
      <Name>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</Name>
      <Targets>
        <Target>
          <ID>{13C42B9B-62F9-47D1-BA15-C8BB8698B20B}</ID>
          <IsDefaultPrinter>1</IsDefaultPrinter>
          <TargetString>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</TargetString>
          <SessionPrinterName>test_bla_212312321</SessionPrinterName>
          <PrinterModel>TP Output Gateway</PrinterModel>
          <IsColor>0</IsColor>
          <IsDuplex>0</IsDuplex>
          <PrinterLocation />
          <PrinterComment />
          <Comment />
        </Target>
      </Targets>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.1331482+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </TargetGroup>
    <TargetGroup>
      <ID>{F78E1F05-D606-4A81-B892-193431FFEACD}</ID>
      <Name>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</Name>
      <Targets>
        <Target>
          <ID>{C6DEEA5E-84A1-4CF6-94D5-2586E753EEAE}</ID>
          <IsDefaultPrinter>1</IsDefaultPrinter>
          <TargetString>TP Output Gateway||TP Output Gateway!CS_EFA_1185752556_7:!test_bla_212312321</TargetString>
          <SessionPrinterName>test_bla_212312321</SessionPrinterName>
          <PrinterModel>TP Output Gateway</PrinterModel>
          <IsColor>0</IsColor>
          <IsDuplex>0</IsDuplex>
          <PrinterLocation />
          <PrinterComment />
          <Comment />
        </Target>
      </Targets>
      <Comment>{""GenerationTime"":""2020-08-26T14:24:45.1355129+02:00"",""OwnerId"":""9106c779-1db0-4b9a-83e8-7b38ded5ce7f"",""Version"":""2.0.23.1"",""GeneratorVersion"":1}</Comment>
    </TargetGroup>
  </TargetList>
  <FilterMapList>
    <FilterMapAdditionalPrinters>
      <ID>{89F42778-CD42-4418-86CB-FCD73D9960C1}</ID>
      <UserOrGroupName>1</UserOrGroupName>
      <AddressRangeGroupReference>1</AddressRangeGroupReference>
      <ClientName>1</ClientName>
      <MACAddress>0</MACAddress>
    </FilterMapAdditionalPrinters>
  </FilterMapList>
  <FilterDpmList>
    <FilterDynamicPrinterMatrix>
      <ID>{469F0056-CA98-44D4-AC0F-7E916BF629E3}</ID>
      <AddressRangeGroupReference>1</AddressRangeGroupReference>
      <ClientName>1</ClientName>
      <DriverName>1</DriverName>
      <PrinterName>1</PrinterName>
      <ClassName>1</ClassName>
      <UserOrGroupName>0</UserOrGroupName>
      <BitmaskSettings>3888</BitmaskSettings>
    </FilterDynamicPrinterMatrix>
  </FilterDpmList>
</RootEntity>";

		public AutoConnectSimulation()
		{
			// A null state makes the first pass of RunSimulation pull a command before doing
			// anything else.
			_state = null;
		}

		private void AssignNextCommand(PullCommandReply repl)
		{
			// The command and its identifier come from the same reply and are stored together; the
			// next loop pass dispatches on _state and reuses the identifier.
			Log.Information("Next command is: {NextCommand} for {Identifiers}", repl.Command, repl.Identifier);
			_currentPullIdent = repl.Identifier;
			_state = repl.Command;
		}

		/// <summary>
		/// The break statements leave only the switch, never the while loop. Each pass either
		/// pulls, when state is null, or executes the pending command and resets state to null. For
		/// example, a run can go pull, DeliverDatabase, pull, Retry with a one-second pause, pull,
		/// and so on. Each client call is blocking, so the thread waits for each reply.
		/// </summary>
		public void RunSimulation(AutoConnectPullInterface.AutoConnectPullInterfaceClient client, string sessionIdentifier, string userIdentifier)
		{
			while (true)
			{
				Log.Debug("SimClient: state = {State}", _state);
				// An unknown command type is handled like Retry, so the loop pulls again after a
				// second.
				switch (_state)
				{
					case null:
						{
							// Each pull builds a fresh identifier with the next pull index, and
							// the reply directly becomes the pending command.
							AssignNextCommand(client.PullNextCommand(new PullNextCommandRequest { Identifier = GeneratePullIdent(sessionIdentifier, userIdentifier) }));
							break;
						}

					case CommandType.Retry:
					default:
						{
							// Clearing state before sleeping makes the next pass pull again; the
							// one-second sleep spaces out repeated pulls while the server keeps
							// answering Retry.
							_state = null;
							Thread.Sleep(TimeSpan.FromSeconds(1));
							break;
						}
					case CommandType.DeliverDatabase:
						{
							// Sends the current static XML together with the identifier of the
							// pull that asked for it; the reply is only logged.
							var replDeliver = client.DeliverDatabase(new DeliverDatabaseRequest
							{
								DatabaseStructure = DatabaseStructure,
								Identifier = _currentPullIdent
							});
							Log.Information("DeliverDatabase reply: {Reply}", replDeliver);
							_state = null;
							break;
						}
					case CommandType.RetrieveAndPersistDatabase:
						{
							var replRetrieve = client.RetrieveDatabase(new RetrieveDatabaseRequest
							{
								Identifier = _currentPullIdent
							});
							Log.Information("RetrieveAndPersistDatabase reply: {Reply}", replRetrieve);
							// Overwrites the static structure, so a later DeliverDatabase anywhere
							// in this process sends back exactly what was retrieved here.
							DatabaseStructure = replRetrieve.DatabaseStructure;

							_state = null;
							break;
						}

					case CommandType.RetrieveAndPersistSettings:
						{
							var replRetrieve = client.RetrieveSettings(new RetrieveSettingsRequest
							{
								Identifier = _currentPullIdent
							});
							// The settings reply is logged but not stored.
							Log.Information("RetrieveAndPersistSettings reply: {Reply}", replRetrieve);

							_state = null;
							break;
						}
					case CommandType.UpdatePrinters:
						{
							// Nothing happens for this command beyond logging; state is reset so
							// the loop pulls again.
							Log.Information("UpdatePrinters (noop)");

							_state = null;
							break;
						}

				}
			}
		}

		/// <summary>
		/// Each call uses up one index. For example, if this is the first instance in the process,
		/// three pulls for the same session and user carry indices 0, 1 and 2; a second instance
		/// continues from where the counter stands.
		/// </summary>
		private static PullIdentifier GeneratePullIdent(string sessionIdentifier, string userIdentifier)
		{
			return new PullIdentifier
			{
				PullIndex = PullIndex++,
				SessionIdentifier = sessionIdentifier,
				UserIdentifier = userIdentifier
			};
		}
	}
}
