<%@ Page Language="C#" AutoEventWireup="true" Inherits="telraRa.Web.FrmtelraRa_cysalinMemo.Modify" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>備註</title></head>
<body>
<form id="form1" runat="server">
<asp:FormView ID="FormView1" runat="server" OnDataBound="FormView1_DataBound">
<ItemTemplate>
年度 <asp:Label ID="lab_cysalinYear" runat="server" Text='<%# Eval("cysalinYear") %>' />
編號 <asp:Label ID="lab_cysalinMemoNo" runat="server" Text='<%# Eval("cysalinMemoNo") %>' /><br />
備註號碼 <asp:TextBox ID="txt_cysalinAliasNo" runat="server" Text='<%# Eval("cysalinAliasNo") %>' />
類型 <asp:DropDownList ID="ddltsbType" runat="server" SelectedValue='<%# Eval("cysalinType") %>'>
<asp:ListItem Value="1" Text="一般" /><asp:ListItem Value="2" Text="訂單" /><asp:ListItem Value="3" Text="出貨" />
</asp:DropDownList>
<asp:HiddenField ID="hdf_cysalinKind" runat="server" Value='<%# Eval("cysalinKind") %>' /><br />
<asp:PlaceHolder ID="showMod2" runat="server">備註內容</asp:PlaceHolder>
<asp:PlaceHolder ID="showMod9" runat="server">範本 <asp:DropDownList ID="ddlExample" runat="server" /><br />備註內容</asp:PlaceHolder>
<asp:TextBox ID="txt_cysalinMemoName" runat="server" Text='<%# Eval("cysalinMemoName") %>' Width="400" />
</ItemTemplate>
</asp:FormView>
<asp:Panel ID="Panel1" runat="server">
<asp:Button ID="btnSave" runat="server" Text="儲存" OnClick="btnSave_Click" />
<asp:Button ID="btnDelete" runat="server" Text="刪除" OnClick="btnDel_Click" />
<asp:Button ID="btnClose" runat="server" Text="關閉" OnClientClick="parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose(); return false;" />
</asp:Panel>
</form>
</body>
</html>
