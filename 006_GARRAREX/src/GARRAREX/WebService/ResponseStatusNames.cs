// The files name the web request outcome several ways; every name reads the one enum, eResponseStatus.
global using WebRequestStatus = GARRAREX.WebService.eResponseStatus;
global using eWebRequestStatus = GARRAREX.WebService.eResponseStatus;
global using RequestStatus = GARRAREX.WebService.eResponseStatus;
global using ResponseStatus = GARRAREX.WebService.eResponseStatus;
global using WebRequestResponseStatus = GARRAREX.WebService.eResponseStatus;
global using eWebRequestResponseStatus = GARRAREX.WebService.eResponseStatus;
global using WebRequestProcessingStatus = GARRAREX.WebService.eResponseStatus;
global using HttpResponseStatus = GARRAREX.WebService.eResponseStatus;
global using StatusCodes = GARRAREX.WebService.eResponseStatus;
