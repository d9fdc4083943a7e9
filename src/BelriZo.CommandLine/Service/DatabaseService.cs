#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace BelriZo.Service {
  public static class DatabaseService
  {
    /// <summary>
    /// gRPC joins this name with each method name to form the call path, e.g.
    /// /rpc_services.DatabaseService/SetupDalrotiaBackend, which has to match what the server
    /// registered.
    /// </summary>
    static readonly string __ServiceName = "rpc_services.DatabaseService";

    /// <summary>
    /// Serialization goes through __Helper_SerializeMessage, and deserialization goes through
    /// __Helper_DeserializeMessage with the message type's static Parser; the other three
    /// marshallers follow the same pattern.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::BelriZo.Service.BackendSetupRequest> __Marshaller_rpc_services_BackendSetupRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::BelriZo.Service.BackendSetupRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::BelriZo.Service.BackendSetupReply> __Marshaller_rpc_services_BackendSetupReply = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::BelriZo.Service.BackendSetupReply.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::BelriZo.Service.MonitorRequest> __Marshaller_rpc_services_MonitorRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::BelriZo.Service.MonitorRequest.Parser));
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Marshaller<global::BelriZo.Service.MonitorReply> __Marshaller_rpc_services_MonitorReply = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::BelriZo.Service.MonitorReply.Parser));

    /// <summary>
    /// Unary descriptor, meaning one request and one reply; the same object is passed to both the
    /// blocking and the async invocation of this RPC.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::BelriZo.Service.BackendSetupRequest, global::BelriZo.Service.BackendSetupReply> __Method_SetupDalrotiaBackend = new grpc::Method<global::BelriZo.Service.BackendSetupRequest, global::BelriZo.Service.BackendSetupReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetupDalrotiaBackend",
        __Marshaller_rpc_services_BackendSetupRequest,
        __Marshaller_rpc_services_BackendSetupReply);

    /// <summary>
    /// Start and stop share MonitorRequest and MonitorReply and therefore the same two marshallers;
    /// only the method name string tells the two calls apart on the wire.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::BelriZo.Service.MonitorRequest, global::BelriZo.Service.MonitorReply> __Method_StartMonitoringDatabaseForUser = new grpc::Method<global::BelriZo.Service.MonitorRequest, global::BelriZo.Service.MonitorReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "StartMonitoringDatabaseForUser",
        __Marshaller_rpc_services_MonitorRequest,
        __Marshaller_rpc_services_MonitorReply);

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static readonly grpc::Method<global::BelriZo.Service.MonitorRequest, global::BelriZo.Service.MonitorReply> __Method_StopMonitoringDatabaseOfUser = new grpc::Method<global::BelriZo.Service.MonitorRequest, global::BelriZo.Service.MonitorReply>(
        grpc::MethodType.Unary,
        __ServiceName,
        "StopMonitoringDatabaseOfUser",
        __Marshaller_rpc_services_MonitorRequest,
        __Marshaller_rpc_services_MonitorReply);

    /// <summary>
    /// Service descriptor
    /// </summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 1 picks the second service in the ServiceReflection descriptor's Services list, so
      // the result depends on the order in which services appear there.
      get { return global::BelriZo.Service.ServiceReflection.Descriptor.Services[1]; }
    }

    /// <summary>
    /// Client for DatabaseService
    /// </summary>
    public class DatabaseServiceClient : grpc::ClientBase<DatabaseServiceClient>
    {
      /// <summary>Creates a new client for DatabaseService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public DatabaseServiceClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for DatabaseService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public DatabaseServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected DatabaseServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected DatabaseServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.BackendSetupReply SetupDalrotiaBackend(global::BelriZo.Service.BackendSetupRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Packs headers, deadline and cancellation token into CallOptions; a null deadline sets no
        // time limit, and the default token never cancels.
        return SetupDalrotiaBackend(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.BackendSetupReply SetupDalrotiaBackend(global::BelriZo.Service.BackendSetupRequest request, grpc::CallOptions options)
      {
        // Blocks the calling thread until the reply arrives, and a non-OK status surfaces as an
        // RpcException; the null host argument leaves the target to the channel.
        return CallInvoker.BlockingUnaryCall(__Method_SetupDalrotiaBackend, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.BackendSetupReply> SetupDalrotiaBackendAsync(global::BelriZo.Service.BackendSetupRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetupDalrotiaBackendAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.BackendSetupReply> SetupDalrotiaBackendAsync(global::BelriZo.Service.BackendSetupRequest request, grpc::CallOptions options)
      {
        // Returns at once with an AsyncUnaryCall whose ResponseAsync task completes with the reply
        // or faults with the call's error.
        return CallInvoker.AsyncUnaryCall(__Method_SetupDalrotiaBackend, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.MonitorReply StartMonitoringDatabaseForUser(global::BelriZo.Service.MonitorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StartMonitoringDatabaseForUser(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.MonitorReply StartMonitoringDatabaseForUser(global::BelriZo.Service.MonitorRequest request, grpc::CallOptions options)
      {
        // This is the same blocking pattern as SetupDalrotiaBackend, using the start-monitoring
        // descriptor.
        return CallInvoker.BlockingUnaryCall(__Method_StartMonitoringDatabaseForUser, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.MonitorReply> StartMonitoringDatabaseForUserAsync(global::BelriZo.Service.MonitorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StartMonitoringDatabaseForUserAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.MonitorReply> StartMonitoringDatabaseForUserAsync(global::BelriZo.Service.MonitorRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_StartMonitoringDatabaseForUser, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.MonitorReply StopMonitoringDatabaseOfUser(global::BelriZo.Service.MonitorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StopMonitoringDatabaseOfUser(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual global::BelriZo.Service.MonitorReply StopMonitoringDatabaseOfUser(global::BelriZo.Service.MonitorRequest request, grpc::CallOptions options)
      {
        // Blocking call for the stop RPC; callers send the same MonitorRequest shape they used to
        // start monitoring.
        return CallInvoker.BlockingUnaryCall(__Method_StopMonitoringDatabaseOfUser, null, options, request);
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.MonitorReply> StopMonitoringDatabaseOfUserAsync(global::BelriZo.Service.MonitorRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return StopMonitoringDatabaseOfUserAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public virtual grpc::AsyncUnaryCall<global::BelriZo.Service.MonitorReply> StopMonitoringDatabaseOfUserAsync(global::BelriZo.Service.MonitorRequest request, grpc::CallOptions options)
      {
        // Async counterpart of the stop call; the other async variants are built the same way from
        // their own descriptors.
        return CallInvoker.AsyncUnaryCall(__Method_StopMonitoringDatabaseOfUser, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override DatabaseServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this when it needs a copy with changed configuration, as WithHost does,
        // so the copy keeps the concrete DatabaseServiceClient type.
        return new DatabaseServiceClient(configuration);
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // On this path the length is set before writing so gRPC can size the payload. The message
      // then writes directly into the context's buffer writer, and Complete() without arguments
      // finalizes what was written; the early return skips the byte-array path.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }
      // Messages without IBufferMessage support are serialized into a new byte array, which is
      // handed over in one piece.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static class __Helper_MessageCache<T>
    {
      /// <summary>
      /// A static generic class gets one instance per T, so this reflection check runs once per
      /// message type instead of on every deserialization.
      /// </summary>
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
    {
      // Chooses the parse path with the cached per-type flag instead of testing the interface each
      // time.
      if (__Helper_MessageCache<T>.IsBufferMessage)
      {
        // Parses directly from the payload sequence without first gathering it into a single
        // array.
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      // Otherwise the payload is copied into a newly allocated byte array, and that array is
      // parsed.
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }
  }
}
#endregion
