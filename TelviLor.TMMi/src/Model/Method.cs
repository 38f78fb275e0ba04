/*
 * Enumerates HTTP request methods, named as in the HTTP standard.
 */
namespace TelviLor.TMMi.Model
{
    public enum Method { GET, POST, PUT, DELETE, PATCH, HEAD, COPY }
}
