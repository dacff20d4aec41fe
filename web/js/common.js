/*
 * common.js: helpers the code-behind writes into attributes, and the dialog.
 *
 * Dialogs (browsers no longer have showModalDialog):
 *   showModalDialog(url, args, features, callback)
 *     opens a window (size from "dialogWidth:400px;dialogHeight:300px") and returns at once.
 *     When the dialog closes, callback(returnValue) runs; without a callback the opening
 *     page reloads itself (a list shows what the dialog saved).
 *     Pages opened in the dialog set window.returnValue and call window.close() as before
 *     (inside showModal.aspx's frame too). Put the <%=msg%> script after the form
 *     (pagebase adds common.js at the end of the form) or link common.js in the head.
 *   OpenModal(url, width, height[, callback]): the same with a size, e.g. a page's `url` field:
 *     <script>if('<%=url%>'!='')OpenModal('<%=url%>',450,300);</script>
 *   dialogArguments: window.dialogArguments in the dialog page, as before.
 */
(function () {
    var w = window;
    w.__dlg = w.__dlg || {};
    var seq = 0;

    function size(features, key, def) {
        var m = new RegExp(key + "\\s*[:=]\\s*(\\d+)", "i").exec(features || "");
        return m ? parseInt(m[1], 10) : def;
    }

    function reloadSelf() {
        try { w.location.replace(w.location.href.split("#")[0]); } catch (e) { }
    }

    // called by a dialog (or showModal.aspx) that closes, in the opener's current document
    w.__modalDone = function (name, value) {
        var d = w.__dlg[name];
        if (d) {
            if (d.done) return;
            d.done = true;
            delete w.__dlg[name];
            if (d.cb) { try { d.cb(value); } catch (e) { } }
            else reloadSelf();
        } else if (/^dlg_/.test(name || "")) {
            reloadSelf(); // the page that opened it was reloaded meanwhile
        }
    };
    w.__modalSet = function (name, value) {
        var d = w.__dlg[name];
        if (d) d.value = value;
    };
    w.__modalArgs = function (name) {
        var d = w.__dlg[name];
        return d ? d.args : undefined;
    };

    w.showModalDialog = function (url, args, features, callback) {
        var width = size(features, "dialogWidth", 500), height = size(features, "dialogHeight", 400);
        var name = "dlg_" + (new Date().getTime()) + "_" + (seq++);
        var left = Math.max(0, ((screen.availWidth || 800) - width) / 2);
        var top = Math.max(0, ((screen.availHeight || 600) - height) / 2);
        var d = { cb: callback, args: args, value: undefined, done: false };
        w.__dlg[name] = d;
        var win = w.open(url, name, "width=" + width + ",height=" + height + ",left=" + left + ",top=" + top +
            ",resizable=yes,scrollbars=yes,status=no,toolbar=no,menubar=no,location=no");
        if (!win) { delete w.__dlg[name]; alert("请允许本站弹出窗口。"); return undefined; }
        d.win = win;
        try { win.dialogArguments = args; } catch (e) { }
        // closed with the window's own close box: hand back what it had set
        d.timer = setInterval(function () {
            if (!win.closed) return;
            clearInterval(d.timer);
            if (!d.done) w.__modalDone(name, d.value);
        }, 300);
        return undefined;
    };

    w.OpenModal = function (url, width, height, callback) {
        return w.showModalDialog(url, "", "dialogWidth:" + (width || 500) + "px;dialogHeight:" + (height || 400) + "px", callback);
    };

    // this page runs inside a dialog: make window.close() end the dialog with window.returnValue
    var nativeClose = w.close;
    var framed = false;
    try { framed = w.parent !== w && typeof w.parent.__dlgFinish === "function"; } catch (e) { }
    if (framed) {
        w.close = function () { w.parent.__dlgFinish(w.returnValue); };
        try { if (w.dialogArguments === undefined) w.dialogArguments = w.parent.dialogArguments; } catch (e) { }
    } else if (w.opener && /^dlg_/.test(w.name) && typeof w.__dlgFinish !== "function") {
        var op = w.opener;
        try { if (w.dialogArguments === undefined && op.__modalArgs) w.dialogArguments = op.__modalArgs(w.name); } catch (e) { }
        w.close = function () {
            try { if (!op.closed && op.__modalDone) op.__modalDone(w.name, w.returnValue); } catch (e) { }
            nativeClose.call(w);
        };
        w.addEventListener("pagehide", function () {
            try { if (!op.closed && op.__modalSet) op.__modalSet(w.name, w.returnValue); } catch (e) { }
        });
    }
})();

/* the page's grid row clicked: mark the row and keep its key in the hidden field */
function OnRowClick(gridId, hiddenId, value) {
    var row = rowOfEvent();
    if (row) markRow(row);
    var h = byId(hiddenId);
    if (h) h.value = value;
}

/* double-click on a row: open the edit dialog for that key, reload the list when it closes */
function Ondbclk(url, id, width, height) {
    OpenModal(modalUrl(url, id), parseInt(width, 10) || 450, parseInt(height, 10) || 300);
}

function OnRowClickRefresh(url, id) {
    OpenModal(modalUrl(url, id), 500, 400);
}

/* a click on a row's check box stays the check box's own; a click elsewhere on the row toggles it */
function chkSelected() {
    var e = window.event, t = e ? (e.target || e.srcElement) : null;
    if (!t || (t.tagName == "INPUT" && t.type == "checkbox")) return;
    var row = rowOfEvent();
    if (!row) return;
    var boxes = row.getElementsByTagName("input");
    for (var i = 0; i < boxes.length; i++) {
        if (boxes[i].type == "checkbox" && !boxes[i].disabled) { boxes[i].checked = !boxes[i].checked; break; }
    }
}

/* a row of a list whose detail shows in another frame */
function OnTRClick(gridId, hiddenId, value, targetFrame, url) {
    var row = rowOfEvent();
    if (row) markRow(row);
    var h = byId(hiddenId);
    if (h) h.value = row ? row.rowIndex : value;
    if (targetFrame && url) targetFrame.location = url;
}

/* the admin menu: record the place in the Navigation frame */
function ShowSession(text) {
    var parts = String(text || "").split(",");
    var nav = findFrame(window.top, "Navigation");
    var u = "Navigation.aspx?sTitle=" + encodeURIComponent(parts[0] || "") + "&sDetail=" + encodeURIComponent(parts[1] || "");
    if (nav) nav.location = u;
}

/* the admin menu: open or fold group n */
function menu(n) {
    var el = byId("submenu_" + n);
    if (!el) return;
    var folded = / menu-fold /.test(" " + el.className + " ");
    el.className = folded ? el.className.replace(/\s*menu-fold/g, "") : (el.className + " menu-fold");
}

/* a picker's OK: hand back the chosen ids and names (hidden fields tbhSelectID/tbhSelectName,
   else the checked boxes: value = id, title = name) */
function Win_OK() {
    var ids = [], names = [];
    var hid = byIdEnd("tbhSelectID"), hname = byIdEnd("tbhSelectName");
    if (hid && hid.value != "") {
        ids.push(hid.value);
        names.push(hname ? hname.value : "");
    } else {
        var inputs = document.getElementsByTagName("input");
        for (var i = 0; i < inputs.length; i++) {
            var c = inputs[i];
            if (c.type == "checkbox" && c.checked && c.value && c.value != "on") {
                ids.push(c.value);
                names.push(c.getAttribute("title") || "");
            }
        }
    }
    var ret = new Object();
    ret.ID = ids.join(",");
    ret.Name = names.join(",");
    window.returnValue = ret;
    window.close();
    return false;
}

/* ---- small helpers ---- */
function byId(id) {
    return id ? document.getElementById(id) : null;
}
function byIdEnd(id) {
    var el = document.getElementById(id);
    if (el) return el;
    var all = document.getElementsByTagName("input");
    for (var i = 0; i < all.length; i++) {
        var x = all[i].id || "";
        if (x.length >= id.length && x.substr(x.length - id.length) == id) return all[i];
    }
    return null;
}
function rowOfEvent() {
    var e = window.event, t = e ? (e.target || e.srcElement) : null;
    while (t && t.tagName != "TR") t = t.parentNode;
    return t;
}
function markRow(row) {
    var rows = row.parentNode ? row.parentNode.children : [];
    for (var i = 0; i < rows.length; i++) {
        if (rows[i].getAttribute("data-sel") == "1") {
            rows[i].style.backgroundColor = rows[i].getAttribute("data-bg") || "";
            rows[i].removeAttribute("data-sel");
        }
    }
    row.setAttribute("data-bg", row.style.backgroundColor || "");
    row.setAttribute("data-sel", "1");
    row.style.backgroundColor = "#C6DBF7";
}
function modalUrl(url, id) {
    // url is relative to the aspx/ folder (e.g. "sys/role_edit.aspx"); the list sits in aspx/sys/
    var target = url + (url.indexOf("?") >= 0 ? "~" : "?") + "id=" + (id || "");
    return pathToAspx() + "showModal.aspx?url=" + target;
}
function pathToAspx() {
    var p = window.location.pathname, i = p.indexOf("/aspx/");
    if (i < 0) return "aspx/";
    var rest = p.substr(i + 6), depth = rest.split("/").length - 1, s = "";
    for (var k = 0; k < depth; k++) s += "../";
    return s;
}
function findFrame(win, name) {
    // by index and name: win.frames["Navigation"] is the browser's Navigation interface, not the frame
    try {
        for (var i = 0; i < win.frames.length; i++) {
            if (win.frames[i].name == name) return win.frames[i];
            var f = findFrame(win.frames[i], name);
            if (f) return f;
        }
    } catch (e) { }
    return null;
}
