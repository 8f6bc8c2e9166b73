/*
 * Lists request method choices as Int16 values, numbered from zero in declaration order.
 */
using System;

namespace Infra.Common.Adapter
{
    public enum ResfulApiMethod : Int16
    {
        PostJsonAsync = 0,
        GetAsync,
        URLEnclosePost,
        POST,
        GET,
        Post,
        APIPOST,
        APIGET
    }
}
