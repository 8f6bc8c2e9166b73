/*
 * Declares opening one or several PDF files by name, each returning a bool.
 */
using System.Collections.Generic;

namespace Infra.Common.Form.Services
{
    public interface IPreviewDocumentsService
    {
        bool OpenListFilePDF(List<string> fileNames);
        bool OpenFilePDF(string fileName);
    }
}
