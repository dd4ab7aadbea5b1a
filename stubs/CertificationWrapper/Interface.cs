// Stand-in for the licence library (CertificationWrapper.Interface), which asks the maker's
// licence server about an activation code. Neither the library nor the server can be had here, so
// every request is refused: the reply keeps error code -1 (no reply from a server) and an empty
// software list. Nothing in the request or elsewhere makes it grant.
namespace CertificationWrapper {
  public class Interface {
    public Result.Information Activation(Parameter.Information request) {
      Result.Information reply = new Result.Information();
      reply.ErrorMessage = "No licence server can be reached by this build: " + request.SoftwareName + " " + request.SoftwareVersion + " is not activated.";
      return reply;
    }
  }
}
