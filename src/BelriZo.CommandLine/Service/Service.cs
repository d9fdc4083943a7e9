/*
 * Defines four message types, a setup request and reply and a monitor request and reply, that
 * convert themselves to and from the Protocol Buffers binary wire format. Each class follows the
 * same path: a static parser builds empty instances, InternalMergeFrom fills them tag by tag from
 * a ParseContext, and InternalWriteTo writes them back out. CalculateSize predicts the byte count
 * that InternalWriteTo will produce. Fields left at their default (empty string, zero, or the enum
 * member numbered 0) are never written, never merged and never hashed. Tags the code does not
 * recognise are kept in a per-instance unknown-field set so that they survive a read and write
 * round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace BelriZo.Service;

#region Messages
/// <summary>
/// Service setup request.
/// </summary>
public sealed class BackendSetupRequest : pb::IMessage<BackendSetupRequest>
    , pb::IBufferMessage {
  /// <summary>
  /// Shared, stateless parser whose factory returns a fresh empty request; Parser.ParseFrom and
  /// similar calls create one through it and then merge the input into that instance.
  /// </summary>
  private static readonly pb::MessageParser<BackendSetupRequest> _parser = new pb::MessageParser<BackendSetupRequest>(() => new BackendSetupRequest());
  /// <summary>
  /// Holds any fields read from the wire that InternalMergeFrom did not recognise; it stays null
  /// until the first unknown tag arrives, and every method below checks for that null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<BackendSetupRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Looks up this type's descriptor by its position, 9, in the message list of the
    // ServiceReflection file descriptor; this index must match where the message sits in that
    // list, or reflection and JSON formatting will describe the wrong type.
    get { return global::BelriZo.Service.ServiceReflection.Descriptor.MessageTypes[9]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    // Explicit IMessage implementation that forwards to the static descriptor, so code holding
    // only the interface gets the same object.
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupRequest(BackendSetupRequest other) : this() {
    // Strings are immutable, so copying the references gives an independent copy of both URL
    // fields.
    authUrl_ = other.authUrl_;
    apiUrl_ = other.apiUrl_;
    // The unknown-field set is mutable, so it is cloned rather than shared; later merges into
    // either instance then cannot affect the other.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupRequest Clone() {
    // Deep copy through the copy constructor; editing the clone leaves this instance unchanged.
    return new BackendSetupRequest(this);
  }

  /// <summary>Field number for the "auth_url" field.</summary>
  public const int AuthUrlFieldNumber = 1;
  /// <summary>
  /// Starts as empty rather than null; the setter's null check keeps it non-null, so Length checks
  /// elsewhere never throw.
  /// </summary>
  private string authUrl_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string AuthUrl {
    get { return authUrl_; }
    set {
      // CheckNotNull throws ArgumentNullException for null, so callers must assign "" to clear the
      // field.
      authUrl_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "api_url" field.</summary>
  public const int ApiUrlFieldNumber = 2;
  /// <summary>
  /// Same empty-string default and non-null rule as authUrl_; an empty value is treated as absent
  /// by every writer and merger below.
  /// </summary>
  private string apiUrl_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string ApiUrl {
    get { return apiUrl_; }
    set {
      apiUrl_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    // The as cast yields null for any other type, which the typed overload then reports as not
    // equal.
    return Equals(other as BackendSetupRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(BackendSetupRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares with ordinal string equality, so URLs that differ only in letter case are different
    // messages.
    if (AuthUrl != other.AuthUrl) return false;
    if (ApiUrl != other.ApiUrl) return false;
    // The static object.Equals returns true when both sets are null, so two messages with no
    // unknown fields and matching URLs compare equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    // Starts at 1 and XORs in only non-empty fields; a message with both URLs empty and no unknown
    // fields hashes to exactly 1.
    int hash = 1;
    // An empty string is skipped, and equal messages still get equal hashes, because Equals also
    // treats both empty values as the same.
    if (AuthUrl.Length != 0) hash ^= AuthUrl.GetHashCode();
    if (ApiUrl.Length != 0) hash ^= ApiUrl.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    // Renders the message as JSON for logs and debugging; this form is not meant to be parsed
    // back.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage calls back into InternalWriteTo below through the IBufferMessage interface.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields equal to the default are omitted entirely, so an empty AuthUrl costs no bytes and is
    // read back as empty.
    if (AuthUrl.Length != 0) {
      // Tag 10 is field number 1 shifted left three bits, combined with wire type 2
      // (length-delimited): (1 << 3) | 2 = 10.
      output.WriteRawTag(10);
      output.WriteString(AuthUrl);
    }
    if (ApiUrl.Length != 0) {
      // Tag 18 is field 2 with wire type 2: (2 << 3) | 2 = 18.
      output.WriteRawTag(18);
      output.WriteString(ApiUrl);
    }
    // Unknown fields are written after the known ones, so bytes this class did not understand are
    // passed through unchanged.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (AuthUrl.Length != 0) {
      // One byte for the tag plus the length prefix and UTF-8 bytes; for "abc" that is 1 + 1 + 3 =
      // 5 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AuthUrl);
    }
    if (ApiUrl.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ApiUrl);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(BackendSetupRequest other) {
    // A null source is ignored rather than rejected.
    if (other == null) {
      return;
    }
    // Only non-empty values overwrite, so a merge can never reset AuthUrl to empty: merging a
    // source with AuthUrl "" keeps the current value.
    if (other.AuthUrl.Length != 0) {
      AuthUrl = other.AuthUrl;
    }
    if (other.ApiUrl.Length != 0) {
      ApiUrl = other.ApiUrl;
    }
    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    // ReadRawMessage reads from the current position of the stream into this instance through
    // InternalMergeFrom.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop; a field that appears twice
    // is read twice, and the later value wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not matched below, including a known field number sent with an unexpected wire
          // type, is stored as an unknown field rather than dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Field 1 arriving as a length-delimited string, matching the tag written by
        // InternalWriteTo.
        case 10: {
          AuthUrl = input.ReadString();
          break;
        }
        // Field 2, api_url, again as a length-delimited string.
        case 18: {
          ApiUrl = input.ReadString();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Service setup reply.
/// </summary>
public sealed class BackendSetupReply : pb::IMessage<BackendSetupReply>
    , pb::IBufferMessage {
  /// <summary>
  /// Parser for replies, with the same empty-instance factory as the request parser.
  /// </summary>
  private static readonly pb::MessageParser<BackendSetupReply> _parser = new pb::MessageParser<BackendSetupReply>(() => new BackendSetupReply());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<BackendSetupReply> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Position 10 in the ServiceReflection message list; it must agree with the descriptor's
    // ordering.
    get { return global::BelriZo.Service.ServiceReflection.Descriptor.MessageTypes[10]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupReply() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupReply(BackendSetupReply other) : this() {
    // The enum is a value type, so assigning it copies the value.
    result_ = other.result_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public BackendSetupReply Clone() {
    return new BackendSetupReply(this);
  }

  #region Nested types
  /// <summary>Container for nested types declared in the BackendSetupReply message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static class Types {
    /// <summary>
    /// Outcome codes for a setup attempt, carried as a varint on the wire.
    /// </summary>
    public enum ResultType {
      /// <summary>
      /// Value 0 is the default, so a reply whose result was never set or was omitted on the wire
      /// reads as SetupOk.
      /// </summary>
      [pbr::OriginalName("SETUP_OK")] SetupOk = 0,
      [pbr::OriginalName("ALREADY_SETUP")] AlreadySetup = 1,
      [pbr::OriginalName("FAILED")] Failed = 2,
    }

  }
  #endregion

  /// <summary>Field number for the "result" field.</summary>
  public const int ResultFieldNumber = 1;
  /// <summary>
  /// Defaults to SetupOk (0); a fresh or empty reply therefore reports success unless Result is
  /// assigned.
  /// </summary>
  private global::BelriZo.Service.BackendSetupReply.Types.ResultType result_ = global::BelriZo.Service.BackendSetupReply.Types.ResultType.SetupOk;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::BelriZo.Service.BackendSetupReply.Types.ResultType Result {
    get { return result_; }
    set {
      // No range check is made, so any integer cast to ResultType can be stored and will be
      // serialized.
      result_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as BackendSetupReply);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(BackendSetupReply other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Result != other.Result) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // SetupOk is left out of the hash just as it is left out of the wire form, so an empty reply
    // hashes to 1.
    if (Result != global::BelriZo.Service.BackendSetupReply.Types.ResultType.SetupOk) hash ^= Result.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // SetupOk is never written; the receiver recovers it from the default when field 1 is absent.
    if (Result != global::BelriZo.Service.BackendSetupReply.Types.ResultType.SetupOk) {
      // Tag 8 is field 1 with wire type 0 (varint): (1 << 3) | 0 = 8.
      output.WriteRawTag(8);
      output.WriteEnum((int) Result);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (Result != global::BelriZo.Service.BackendSetupReply.Types.ResultType.SetupOk) {
      // For AlreadySetup (1) the size is 1 tag byte plus 1 varint byte, 2 bytes in all.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Result);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(BackendSetupReply other) {
    if (other == null) {
      return;
    }
    // Because SetupOk is the default, merging a SetupOk reply never overwrites an existing
    // AlreadySetup or Failed result.
    if (other.Result != global::BelriZo.Service.BackendSetupReply.Types.ResultType.SetupOk) {
      Result = other.Result;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // The integer is cast without a check, so a number with no named member, such as 7, is
          // kept as-is in Result.
          Result = (global::BelriZo.Service.BackendSetupReply.Types.ResultType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Monitor update request.
/// </summary>
public sealed class MonitorRequest : pb::IMessage<MonitorRequest>
    , pb::IBufferMessage {
  /// <summary>
  /// Parser whose factory returns an empty monitor request.
  /// </summary>
  private static readonly pb::MessageParser<MonitorRequest> _parser = new pb::MessageParser<MonitorRequest>(() => new MonitorRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<MonitorRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Position 11 in the ServiceReflection message list.
    get { return global::BelriZo.Service.ServiceReflection.Descriptor.MessageTypes[11]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorRequest() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorRequest(MonitorRequest other) : this() {
    // The int is copied by value; both strings are immutable, so the copy is independent.
    sessionId_ = other.sessionId_;
    backendId_ = other.backendId_;
    localUserIdentifier_ = other.localUserIdentifier_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorRequest Clone() {
    return new MonitorRequest(this);
  }

  /// <summary>Field number for the "session_id" field.</summary>
  public const int SessionIdFieldNumber = 1;
  /// <summary>
  /// Plain int with default 0; because 0 is never written, a session id of 0 cannot be told apart
  /// from a missing one.
  /// </summary>
  private int sessionId_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int SessionId {
    get { return sessionId_; }
    set {
      sessionId_ = value;
    }
  }

  /// <summary>Field number for the "backend_id" field.</summary>
  public const int BackendIdFieldNumber = 2;
  private string backendId_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string BackendId {
    get { return backendId_; }
    set {
      // Null is rejected here as well; use "" for no backend id.
      backendId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "local_user_identifier" field.</summary>
  public const int LocalUserIdentifierFieldNumber = 3;
  private string localUserIdentifier_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public string LocalUserIdentifier {
    get { return localUserIdentifier_; }
    set {
      // Same non-null rule as BackendId.
      localUserIdentifier_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MonitorRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(MonitorRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares all three fields in field-number order and then the unknown fields; a single
    // difference makes the messages unequal.
    if (SessionId != other.SessionId) return false;
    if (BackendId != other.BackendId) return false;
    if (LocalUserIdentifier != other.LocalUserIdentifier) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Zero is skipped, matching the rule that zero is never written or merged.
    if (SessionId != 0) hash ^= SessionId.GetHashCode();
    if (BackendId.Length != 0) hash ^= BackendId.GetHashCode();
    if (LocalUserIdentifier.Length != 0) hash ^= LocalUserIdentifier.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // SessionId 0 is omitted from the output and comes back as 0 on read.
    if (SessionId != 0) {
      output.WriteRawTag(8);
      // The value is written as a varint; a negative int32 is sign-extended and always takes 10
      // bytes on the wire.
      output.WriteInt32(SessionId);
    }
    if (BackendId.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(BackendId);
    }
    if (LocalUserIdentifier.Length != 0) {
      // Tag 26 is field 3 with wire type 2: (3 << 3) | 2 = 26.
      output.WriteRawTag(26);
      output.WriteString(LocalUserIdentifier);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (SessionId != 0) {
      // For SessionId 300, which needs 9 bits, the varint takes 2 bytes, giving 1 + 2 = 3 bytes; a
      // negative id gives 1 + 10 = 11.
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(SessionId);
    }
    if (BackendId.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(BackendId);
    }
    if (LocalUserIdentifier.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(LocalUserIdentifier);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(MonitorRequest other) {
    if (other == null) {
      return;
    }
    // A source SessionId of 0 leaves the current id in place, so merging cannot clear a session
    // id.
    if (other.SessionId != 0) {
      SessionId = other.SessionId;
    }
    if (other.BackendId.Length != 0) {
      BackendId = other.BackendId;
    }
    // A non-empty local user identifier in the source replaces the current one; an empty one
    // leaves it alone.
    if (other.LocalUserIdentifier.Length != 0) {
      LocalUserIdentifier = other.LocalUserIdentifier;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // Reads tags until ReadTag returns 0; repeated fields overwrite earlier values.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Tag 8 means field 1 as a varint, read back as a signed 32-bit integer.
        case 8: {
          SessionId = input.ReadInt32();
          break;
        }
        // Tag 18 means field 2 (backend_id) as a length-delimited string.
        case 18: {
          BackendId = input.ReadString();
          break;
        }
        // Tag 26 means field 3 (local_user_identifier) as a length-delimited string.
        case 26: {
          LocalUserIdentifier = input.ReadString();
          break;
        }
      }
    }
  }
}

/// <summary>
/// Monitor update reply.
/// </summary>
public sealed class MonitorReply : pb::IMessage<MonitorReply>
    , pb::IBufferMessage {
  /// <summary>
  /// Parser whose factory returns an empty monitor reply.
  /// </summary>
  private static readonly pb::MessageParser<MonitorReply> _parser = new pb::MessageParser<MonitorReply>(() => new MonitorReply());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<MonitorReply> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Position 12 in the ServiceReflection message list.
    get { return global::BelriZo.Service.ServiceReflection.Descriptor.MessageTypes[12]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorReply() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorReply(MonitorReply other) : this() {
    // Copies the enum value and clones the unknown fields so the copy does not share the mutable
    // set.
    result_ = other.result_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public MonitorReply Clone() {
    return new MonitorReply(this);
  }

  #region Nested types
  /// <summary>Container for nested types declared in the MonitorReply message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static class Types {
    /// <summary>
    /// Monitor outcomes; Monitoring and StoppedMonitoring sit beside the update results in the same
    /// field.
    /// </summary>
    public enum ResultType {
      /// <summary>
      /// Updated is 0 and therefore the default: an empty monitor reply, or one whose result was
      /// never set, reads as Updated.
      /// </summary>
      [pbr::OriginalName("UPDATED")] Updated = 0,
      [pbr::OriginalName("UPDATE_FAILED")] UpdateFailed = 1,
      [pbr::OriginalName("NO_UPDATE")] NoUpdate = 2,
      [pbr::OriginalName("MONITORING")] Monitoring = 3,
      [pbr::OriginalName("STOPPED_MONITORING")] StoppedMonitoring = 4,
    }

  }
  #endregion

  /// <summary>Field number for the "result" field.</summary>
  public const int ResultFieldNumber = 1;
  /// <summary>
  /// Starts as Updated, the zero member, so a reply must assign Result to report any other outcome.
  /// </summary>
  private global::BelriZo.Service.MonitorReply.Types.ResultType result_ = global::BelriZo.Service.MonitorReply.Types.ResultType.Updated;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public global::BelriZo.Service.MonitorReply.Types.ResultType Result {
    get { return result_; }
    set {
      result_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    return Equals(other as MonitorReply);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(MonitorReply other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Only Result and the unknown fields take part in equality.
    if (Result != other.Result) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Updated contributes nothing to the hash, so a reply with no unknown fields and Result
    // Updated hashes to 1.
    if (Result != global::BelriZo.Service.MonitorReply.Types.ResultType.Updated) hash ^= Result.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Updated is never written, so a reply with Updated and no unknown fields serializes to zero
    // bytes.
    if (Result != global::BelriZo.Service.MonitorReply.Types.ResultType.Updated) {
      output.WriteRawTag(8);
      output.WriteEnum((int) Result);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (Result != global::BelriZo.Service.MonitorReply.Types.ResultType.Updated) {
      // Every member from 1 to 4 fits in one varint byte, so a non-default result costs 2 bytes.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Result);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(MonitorReply other) {
    if (other == null) {
      return;
    }
    // A source result of Updated cannot overwrite an existing non-default result, such as
    // NoUpdate, during a merge.
    if (other.Result != global::BelriZo.Service.MonitorReply.Types.ResultType.Updated) {
      Result = other.Result;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // Tag 8 is read as a varint and cast; values with no named member are stored without a
          // check, as in the setup reply.
          Result = (global::BelriZo.Service.MonitorReply.Types.ResultType) input.ReadEnum();
          break;
        }
      }
    }
  }
}

#endregion


#endregion Designer generated code
