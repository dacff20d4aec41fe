<%@ Page Language="C#" AutoEventWireup="true" Inherits="Portal.aspx.ShowModal" %>
<!DOCTYPE html>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title><%=Server.HtmlEncode(title ?? "")%></title>
<style type="text/css">html, body { margin: 0; padding: 0; height: 100%; overflow: hidden; } iframe { border: 0; width: 100%; height: 100%; display: block; }</style>
<script type="text/javascript">
// the dialog: shows the page `url` in a frame; that page's window.returnValue + window.close() end it
var __done = false;
function __opener() { try { return (window.opener && !window.opener.closed) ? window.opener : null; } catch (e) { return null; } }
function __dlgFinish(value) {
    if (__done) return;
    __done = true;
    var op = __opener();
    try { if (op && op.__modalDone) op.__modalDone(window.name, value); } catch (e) { }
    window.close();
}
(function () {
    var op = __opener();
    try { if (op && op.__modalArgs) window.dialogArguments = op.__modalArgs(window.name); } catch (e) { }
})();
function __frameLoaded(f) {
    var w;
    try { w = f.contentWindow; w.document; } catch (e) { return; }
    try { if (!document.title && w.document.title) document.title = w.document.title; } catch (e) { }
    // the page set its return value and closed while loading (before common.js could take close over)
    if (w.returnValue !== undefined) { __dlgFinish(w.returnValue); return; }
    w.close = function () { __dlgFinish(w.returnValue); };
    w.addEventListener("pagehide", function () {
        var op = __opener();
        try { if (op && op.__modalSet) op.__modalSet(window.name, w.returnValue); } catch (e) { }
    });
}
</script>
</head>
<body>
<iframe id="dlgframe" name="dlgframe" src="<%=HttpUtility.HtmlAttributeEncode(url)%>" onload="__frameLoaded(this)"></iframe>
</body>
</html>
