/*
 * Two request payload types, each holding only a token string and an empty constructor.
 */
using UnityEngine;
namespace BriveMex.Network
{
    public class RequestStatement
    {
        public string Token;
        public RequestStatement()
        {
        }
    }

    public class RequestContactUs
    {
        public string Token;
        public RequestContactUs()
        {
        }
    }

}
