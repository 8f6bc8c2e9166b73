/*
 * Response envelopes in three layers: a status code and message; a detail form that adds an error
 * table, client-facing messages and paging counters; and a generic form that carries a typed
 * payload in Data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Infra.Common.DTO
{
    public class ResponseBase
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public ResponseBase()
        {
        }

    }

    public class ResponseDetail : ResponseBase
    {
        
        public Hashtable Errors;
        public List<string> Messages { get; set; } // message danh cho displaying tren client
        public int TotalPages;
        public int TotalRows;
        public int PageSize;
        /// <summary>
        /// Errors and Messages start as empty collections rather than null, so callers can add to
        /// them straight away.
        /// </summary>
        public ResponseDetail()
        {
            Errors = new Hashtable();
            Messages = new List<string>();
            TotalPages = 0;
            TotalPages = 0;
            PageSize = 0;
        }

    }

    public class ResponseDetail<T> : ResponseDetail
    {
        public T Data;
        public ResponseDetail()
        {
        }

    }
}
