// Stand-in for the remote user service, which is not in this repository. It serves the three
// code-first gRPC contracts of Weltetor.Wildcat.User.Communication.Common over HTTP/2 without TLS
// where --urls says, checks the Basic credentials against UserName and Password (appsettings.json
// or the command line), keeps what it is sent in memory and fails the way BaseClient reads failures.
using ProtoBuf.Grpc.Server;
using UserService;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCodeFirstGrpc();
builder.Services.AddSingleton<UserServiceStub>();

var app = builder.Build();
app.MapGrpcService<UserServiceStub>();
app.Run();
