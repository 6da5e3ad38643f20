<%@ Page Language="C#" AutoEventWireup="true" Inherits="telraRa.Web.FrmtelraRa_cysalinMemo.Default" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>備註</title></head>
<body>
<form id="form1" runat="server">
<input type="hidden" id="hdfMenuID" runat="server" />
<input type="hidden" id="hdfType" runat="server" />
<asp:Panel ID="pnlSearch" runat="server">
備註號碼 <asp:TextBox ID="qrycysalinAliasNo" runat="server" />
備註內容 <asp:TextBox ID="qrycysalinMemoName" runat="server" />
類型 <asp:DropDownList ID="qrycysalinType" runat="server">
<asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="一般" /><asp:ListItem Value="2" Text="訂單" /><asp:ListItem Value="3" Text="出貨" />
</asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" Text="查詢" OnClick="btnSearch_Click" />
<asp:Button ID="btnSearchClear" runat="server" Text="清除" OnClick="btnSearchClear_Click" />
<asp:Button ID="btnImport" runat="server" Text="匯入去年資料" OnClick="btnImport_Click" />
</asp:Panel>
<a href="#" onclick="return openModify('NewData')">新增</a>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" OnRowDataBound="GridView1_RowDataBound">
<Columns>
<asp:TemplateField><ItemTemplate><asp:HyperLink ID="hlkSelect" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="cysalinAliasNo" HeaderText="備註號碼" />
<asp:BoundField DataField="cysalinMemoName" HeaderText="備註內容" />
<asp:BoundField DataField="cysalinType" HeaderText="類型" />
<asp:TemplateField HeaderText="建立時間"><ItemTemplate><asp:Label ID="lbl_CreateDTime" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField HeaderText="修改時間"><ItemTemplate><asp:Label ID="lbl_ModifyDTime" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:TemplateField><ItemTemplate>
<a href="#" onclick="return openModify('ModifyData', this)">編輯</a>
<a href="#" onclick="return openModify('ViewData', this)">檢視</a>
<a href="#" onclick="return openModify('ViewData', this, 'Delete')">刪除</a>
</ItemTemplate></asp:TemplateField>
</Columns>
</asp:GridView>
<asp:Panel ID="divPagination" runat="server" />
<iframe name="winModify" style="width:100%;height:240px;border:0"></iframe>
</form>
<script>
// Stands in for the maker's window script, which Modify's script calls.
var MyLibraryJs = { JqPluginExt: { fnKendoWindowClose: function () { window.open('about:blank', 'winModify'); } } };

// Opens Modify in the frame; a row's keys come from the tooltip that GridView1_RowDataBound sets.
function openModify(status, link, status1) {
    var url = 'Modify.aspx?formStatus=' + status + '&PageMod=<%= PageMod %>&type=' + encodeURIComponent(document.getElementById('hdfType').value);
    if (link) {
        var keys = link.parentNode.parentNode.title.split('_');
        url += '&Keys=' + encodeURIComponent(JSON.stringify({ cysalinYear: +keys[0], cysalinMemoNo: +keys[1] }));
    }
    if (status1) url += '&formStatus1=' + status1;
    window.open(url, 'winModify');
    return false;
}

// Stands in for the maker's pager script: a link to ?pageIndex=N for each page.
(function () {
    var div = document.getElementById('divPagination');
    var query = location.search.slice(1).split('&').filter(function (p) { return p && !/^pageIndex=/i.test(p); });
    for (var i = 0; i * div.getAttribute('PageSize') < +div.getAttribute('ItemsCount'); i++) {
        var a = div.appendChild(document.createElement('a'));
        a.href = '?' + query.concat('pageIndex=' + i).join('&');
        a.textContent = ' ' + (i + 1) + ' ';
    }
})();
</script>
</body>
</html>
