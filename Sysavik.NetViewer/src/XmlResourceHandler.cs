/*
 * Turns an XML request into an XML response. The root element's name picks a packet handler, which
 * fills a freshly created response element, and the owning document is serialized and returned
 * with status OK. Any exception is rendered as an error packet instead, so XML requests always get
 * a 200 XML reply. Requests of any other connection type yield null.
 */
using System;
using System.Xml;

internal sealed class XmlResourceHandler : IEntryProvider
{
    private readonly AgentService m_Service;

    public XmlResourceHandler(AgentService service)
    {
        m_Service = service;
    }

    public bool IsReady { get { return false; } }

    public GeneralServletResponseResult Resolve(IServletRequestPacket request)
    {
        XmlElement responseElement;

        if (request.Type != ServletConnectionType.Xml)
            return null;

        try
        {
            // A missing response buffer is treated as an authentication failure; the throw lands
            // in the UnauthorizedAccessException handler below and becomes an error packet.
            if (request.ResponseBuffer == null)
                throw new UnauthorizedAccessException(ServletResources.Authentication_Request);

            XmlElement requestRootNode = request.RequestBuffer.CreateRootElement();

            // An unrecognized root name throws FormatException, which is caught below and reported
            // as a request format error.
            var responseFactory = CreateResponseFactory(requestRootNode.Name);
            responseElement = responseFactory.CreateResponsePacket().AppendChildWrap();
            // The handler writes into responseElement in place, so the element must exist before
            // processing starts.
            responseFactory.ProcessPacket(m_Service, request, requestRootNode, responseElement);
        }
        catch (FormatException ex)
        {
            // The original exception is kept as the inner exception of a generic request-format
            // error.
            responseElement = (new FormatException(ServletResources.Request_Format, ex))
                .RenderErrorPacket("packet");
        }
        catch (XmlException ax)
        {
            // Malformed XML is reported exactly like a format error.
            responseElement = (new FormatException(ServletResources.Request_Format, ax))
                .RenderErrorPacket("packet");
        }
        catch (UnauthorizedAccessException boom)
        {
            responseElement = boom.RenderErrorPacket("packet");
            // invalid access
        }
        catch (Exception ex)
        {
            responseElement = ex.RenderErrorPacket("packet");
            //internal error
        }
        // Both the success and error paths leave an element here, and its whole owning document is
        // what gets serialized.
        var asData = responseElement.OwnerDocument.SerializeToBuffer();
        return new GeneralServletResponseResult(System.Net.HttpStatusCode.OK, asData, ServletContentType.Xml, 0);
    }

    /// <summary>
    /// Matching on the root name is exact and case-sensitive, and each call returns a new handler
    /// instance.
    /// </summary>
    private ServletXmlPacketID CreateResponseFactory(string packetName)
    {
        switch (packetName)
        {
            case "ReportRequest":
                return new ServletReportRequestXmlPacketID();
            case "ContactsRequest":
                return new ServletContactsRequestXmlPacketID();
            case "DiagnosticRequest":
                return new ServletDiagnosticRequestPacketID();
            case "ServiceRequest":
                return new ServletServiceRequestXmlPacketID();
            case "ArchiveRequest":
                return new ServletArchiveRequestXmlPacketID();
            case "LogFileRequest":
                return new ServletLogFileRequestXmlPacketID();
            case "ManualReportRequest":
                return new ServletManualReportRequestXmlPacketID();
            case "DashboardContractSummaryRequest":
                return new ServletDashboardContractSummaryRequestXmlPacketID();
            case "DashboardCongestionMatrixRequest":
                return new ServletDashboardCongestionMatrixRequestXmlPacketID();
            case "DashboardInterfaceSummaryRequest":
                return new ServletDashboardInterfaceSummaryRequestXmlPacketID();
            case "DashboardInterfaceDetailRequest":
                return new ServletDashboardInterfaceDetailRequestXmlPacketID();
            case "NodeQueryRequest":
                return new ServletNodeQueryRequestXmlPacketID();
            case "ReportDescriptionRequest":
                return new ServletReportDescriptionRequestXmlPacketID();
            case "ProfileManagementRequest":
                return new ServletProfileManagementRequestPacketID();
            default:
                throw new FormatException(String.Format(ServletResources.Packet_Type_Unknown, packetName));
        }
    }
}
