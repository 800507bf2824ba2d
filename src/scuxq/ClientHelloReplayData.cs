/*
 * Pairs a raw client hello buffer with replay record data, both set only in the constructor, and
 * offers static defaults cast from rhwmh members.
 */
namespace scuxq {
internal class ClientHelloReplayData {
/// <summary>
/// The constructor throws ArgumentNullException when the client hello's mhbkk is true, but the
/// replay buffer gets no such check.
/// </summary>
private xxntc<byte> clientHelloRawData; private xxntc<byte> replayRecordsData; public
ClientHelloReplayData(xxntc<byte> clientHelloRawData, xxntc<byte> replayRecordsData) { if
(clientHelloRawData.mhbkk == true) {throw new
System.ArgumentNullException("clientHelloRawData"); } ClientHelloRawData =
clientHelloRawData; ReplayRecordsData = replayRecordsData; } public xxntc<byte>
ClientHelloRawData { get { return clientHelloRawData; } private set { clientHelloRawData = value; } } public
xxntc<byte> ReplayRecordsData { get { return replayRecordsData; } private set { replayRecordsData = value;
} } public static xxntc<byte> DefaultClientHello { get {return
(xxntc<byte>)rhwmh.rjjas;} } public static xxntc<byte> DefaultReplayRecords { get
{return (xxntc<byte>)rhwmh.naafv;} } } }
