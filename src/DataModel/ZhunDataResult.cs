using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace SyviDex.DataModel
{
    /// <summary>
    /// Carried by every result type below; Status 1 means success, 2 a warning and 3 an error, and
    /// ToggleLogin checks only for 1.
    /// </summary>
    public class StatusInfo
    {
        /// <summary>
        /// 返回状态( 1 成功, 2 警告, 3 出错 )
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 信息返回码
        /// </summary>
        public string ReturnCode { get; set; }

        /// <summary>
        /// 错误详细返回码(规则待定义)
        /// </summary>
        public string ErrorDetailCode { get; set; }

        /// <summary>
        /// 服务接口版本
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// 不再重试获取
        /// </summary>
        public bool NoRetry { get; set; }

        /// <summary>
        /// 推荐的下一步操作列表，可以返回多个
        /// </summary>
        public List<ActionItem> SuggestActionItems { get; set; }
    }

    /// <summary>
    /// The contract name and namespace decide how an ActionItem serializes, so Copy and anything
    /// else reading or writing it depend on them staying unchanged.
    /// </summary>
    [DataContract(Name = "ActionItem", Namespace = "http://www.zendenex.cn")]
    public class ActionItem
    {
        /// <summary>
        /// Only members marked [DataMember] survive Copy; a new property left without the attribute
        /// comes back with its default value in the copy.
        /// </summary>
        [DataMember]
        /// <summary>
        /// 1 = 推荐；
        /// 2 = 分享；
        /// 3 = 删除；
        /// 4 = 评论；
        /// 5 = 下载；
        /// 6 = 收藏；
        /// 7 = 收听；
        /// 8 = 取消收听或推荐； 
        /// 9 = 浏览原图,10 = 频道浏览,11 = 检索;
        /// 12=进入栏目,13=打开网页,
        /// 14=菜单列表,15=显示说明,16=建议
        /// </summary>
        public int ActionID { get; set; }

        [DataMember]
        /// <summary>
        /// 操作类型
        /// </summary>
        public int ActionType { get; set; }

        /// <summary>
        /// This string's format depends on ActionID, as the list above describes, so it must be
        /// read together with ActionID.
        /// </summary>
        [DataMember]
        /// <summary>
        /// 1 API调用
        /// 依照ActionID进行分类
        /// 
        /// "1,2,3,5,6,7,8,9"
        /// URL地址(数据)
        /// 
        /// "4"
        /// 1主题评论
        /// 2资讯评论
        /// 3探球评论
        /// 4活动评论
        /// 5相册评论
        /// 
        /// "10"(频道浏览)
        /// 1按项目取
        /// 
        /// ?=信息源ID&type=?&itemid=项目ID
        /// 
        /// 其中
        /// 
        /// type=1合辑数据
        /// itemid=sortid;
        /// itemid=0转向taglist
        /// 
        /// type=2归类数据
        /// itemid=0不使用
        /// 
        /// 2直接img地址
        /// 
        /// "11"(检索)
        /// 1资讯（工具条方式检索）
        /// 2球队（搜索页检索）
        /// 3球队（搜索页检索）
        /// 4活动（搜索页检索）
        /// 5活动相册（搜索页检索）
        /// 
        /// "12"(进入栏目)
        /// 1资讯
        /// 2玩吧
        /// 3探球
        /// 4活动
        /// 5相册
        /// 
        /// "13"(打开网页)
        /// 1文字识别结果
        /// 2扫描识别结果
        /// 3直接vmail URL地址
        /// 4直接web URL地址
        /// "14"(进入其他分类)
        /// 0其他
        /// 1转身份
        /// 2关于追
        /// 3使用帮助
        /// 4法律声明
        /// 5分享到新浪微博
        /// 6扫描追
        /// 7文字识别
        /// 8博球
        /// 9主题聊吧
        /// 10活动相册
        /// 11发现
        /// 12求助
        /// 13推荐好友
        /// 14反馈
        /// "15"(显示说明)
        /// [必须信息项]title=?message=?
        /// 可以属性itementerdata=是否确认操作
        /// 
        /// "16"(建议)
        /// [必须信息项]title=?itemtxt=?message=?
        /// 可以属性itementerdata=是否确认操作
        /// [扩展信息项]
        public string ActionName { get; set; }

        [DataMember]
        /// <summary>
        /// 信息项ID
        /// </summary>
        public int ZID { get; set; }

        [DataMember]
        /// <summary>
        /// 信息源ID
        /// </summary>
        public string SourceID { get; set; }

        /// <summary>
        /// 取输入信息项的UTF-8内容
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        /// <summary>
        /// '按回车执行该操作
        /// </summary>
        public string ActionParam { get; set; }

        [DataMember]
        /// <summary>
        /// '相关处理图标
        /// </summary>
        public string IMG { get; set; }

        [DataMember]
        /// <summary>
        /// 此操作为信息项的默认操作
        /// </summary>
        public bool DefaultAction { get; set; }

        [DataMember]
        /// <summary>
        /// 0 默认
        /// 1 图片（ActionType=8取图片信息对应URL）
        /// 2 仅公布号
        /// 3 BTN文字按纽
        /// 
        /// ActionType=5代表：推荐、分享、评论、探球、传播
        /// </summary>
        public int UIControl { get; set; }

        [DataMember]
        /// <summary>
        /// 是否是UI弹出窗口
        /// </summary>
        public bool UIWindow { get; set; }

        [DataMember]
        /// <summary>
        /// 是否回退处理
        /// </summary>
        public bool UIBack { get; set; }

        /// <summary>
        /// Zero means a cache of 30 seconds; any other value stays valid until the next refresh.
        /// </summary>
        [DataMember]
        /// <summary>
        /// 0 =缓存30秒 
        /// n (n<>0) 为移动到下一次刷新之前有效
        /// </summary>
        public int CacheTime { get; set; }

        [DataMember]
        /// <summary>
        /// '确认提示
        /// </summary>
        public string ConfirmTitle { get; set; }

        [DataMember]
        /// <summary>
        /// ActionType=1调用的API方式
        /// </summary>
        public string APIURL { get; set; }

        [DataMember]
        /// <summary>
        /// 动态表表头
        /// </summary>
        public int DynaID { get; set; }

        [DataMember]
        /// <summary>
        /// 方形图片URL
        /// </summary>
        public string square { get; set; }

        /// <summary>
        /// ActionType 的取值
        /// </summary>
        public static class ActionTypes
        {
            public const int ListPageSkip = 1;      // 列表页
            public const int ContentPageSkip = 2;   // 内容页
            public const int FormPageSkip = 3;      // 表单页
            public const int APISkip = 4;           // 调用接口
            public const int WebShow = 10;          // 网页
            public const int WebShowExternal = 11;
        }

        /// <summary>
        /// Makes a deep copy by running the item through DataContractSerializer and back, so the
        /// copy shares no object with the original.
        /// </summary>
        public ActionItem Copy()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                var djs = new DataContractSerializer(typeof(ActionItem));
                djs.WriteObject(stream, this);
                // The stream has to be rewound after writing, or ReadObject starts at the end and
                // finds no data.
                stream.Position = 0;
                return (ActionItem)djs.ReadObject(stream);
            }
        }

        /// <summary>
        /// Joins sixteen fields with "\n" in a fixed order; a reader that splits on newline breaks
        /// if that order changes or a text field itself contains a newline.
        /// </summary>
        public string Encode()
        {
            // Text fields that are null become empty pieces, so the count of "\n" separators stays
            // at fifteen. For example, ZID 5 with everything else at its default gives
            // "5\n0\n0\n\n\nFalse\n...".
            return ZID + "\n" + ActionID + "\n" + ActionType + "\n" + ActionName + "\n" + SourceID + "\n" + DefaultAction + "\n" + Description + "\n" + ActionParam + "\n" + IMG + "\n" + UIControl + "\n" + CacheTime + "\n" + ConfirmTitle + "\n" + UIWindow + "\n" + UIBack + "\n" + APIURL + "\n" + DynaID;
        }
    }

   

    /// <summary>
    /// Plain data class without contract attributes; ActionItems may be null when nothing has
    /// filled it.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// 信息项ID
        /// </summary>
        public int ZID { get; set; }

        /// <summary>
        /// 相应图片
        /// </summary>
        public string ZIMG { get; set; }

        /// <summary>
        /// 相应图片版本
        /// </summary>
        public int ImgVer { get; set; }

        /// <summary>
        /// 信息项名称
        /// </summary>
        public string ZName { get; set; }

        /// <summary>
        /// 信息备注（用于资讯摘要等）
        /// </summary>
        public string ZComment { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// 租ID（用于分组展现）
        /// </summary>
        public int GroupID { get; set; }

        /// <summary>
        /// 组排序
        /// </summary>
        public int GroupSort { get; set; }

        /// <summary>
        /// 磁贴定制信息项背景颜色
        /// </summary>
        public string TileBGColor { get; set; }

        /// <summary>
        /// '磁贴定制信息项前景颜色
        ///</summary>
        public string TileFontColor { get; set; }
        /// <summary>
        /// '磁贴定制请求方式
        /// </summary>
        public int TileType { get; set; }

        /// <summary>
        /// '磁贴定制信息项图片URL
        /// </summary>
        public string TileIMGURL { get; set; }

        /// <summary>
        /// '磁贴定制信息项是否隐藏文字
        /// </summary>
        public bool TileHideText { get; set; }

        /// <summary>
        /// '信息项可用操作
        /// </summary>
        public List<ActionItem> ActionItems { get; set; }

        /// <summary>
        /// 图片列表
        /// </summary>
        public List<ItemImage> Imgs { get; set; }

    }

    /// <summary>
    /// 信息项图片
    /// </summary>
    public class ItemImage
    {
        public string url { get; set; }
    }

    /// <summary>
    /// 内容项封面图片
    /// </summary>
    public class CoverImage
    {
        public string imgUrl { get; set; }
    }

    /// <summary>
    /// 分页信息
    /// </summary>
    public class PageInfo
    {
        /// <summary>
        /// 总项数
        /// </summary>
        public int TotalCounts { get; set; }
    }

    /// <summary>
    /// List result: StatusInfo reports success, PageInfo covers paging, and Items holds the
    /// entries.
    /// </summary>
    public class ZIDList
    {
        /// <summary>
        /// '返回状态信息
        /// </summary>
        public StatusInfo StatusInfo { set; get; }

        /// <summary>
        /// '分页信息
        /// </summary>
        public PageInfo PageInfo { set; get; }

        /// <summary>
        /// '信息项列表
        /// </summary>
        public List<Item> Items { set; get; }

        /// <summary>
        /// '更多操作URL
        /// </summary>
        public string MoreURL { set; get; }

        /// <summary>
        /// '展示模板类型
        /// 1、非格子列表
        /// 2、列表中心图片（Desc中可包含信息指导：ImgFix=0 Large【左右为图片，中间描述文字】）
        /// 3、主题列表时是否显示:AddDate、Description
        /// </summary>
        public int UIControl { get; set; }

        /// <summary>
        /// '列表中各项项目是否隐藏最新图片
        /// </summary>
        public bool HideNew { get; set; }
        
        /// <summary>
        /// '列表中各项项目是否隐藏底纹
        /// </summary>
        public bool HideDZ { get; set; }
       
        /// <summary>
        /// 直接生成HTML代码
        /// 最新微博横向滚动图片
        /// </summary>
        public string OrgHTML { get; set; }
      
        /// <summary>
        /// 分人文信息
        /// </summary>
        public ModulePage ModulePage { get; set; }

        /// <summary>
        /// 菜单命令集合
        /// </summary>
        public List<ActionItem> MenuActionItems { get; set; }


    }

    /// <summary>
    /// Unlike the auto-property lists in other classes, ActionItems is a public field that starts
    /// as an empty list, so it is never null on a new instance.
    /// </summary>
    public class CItem
    {
        /// <summary>
        /// 记录ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 发布时间
        /// </summary>
        public string AddDate { get; set; }

        /// <summary>
        /// 来源名称
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 图片URL
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 图片ID
        /// </summary>
        public string IMG { get; set; }

        /// <summary>
        /// 信息项ID
        /// </summary>
        public int ZID { get; set; }

        /// <summary>
        /// 信息项名称
        /// </summary>
        public string ZName { get; set; }

        /// <summary>
        /// C对象
        /// </summary>
        public CObject CObject { get; set; }

        /// <summary>
        /// 封面
        /// </summary>
        public CoverImage cover { get; set; }

        /// <summary>
        /// 图片列表
        /// </summary>
        public List<CoverImage> zpics { get; set; }
        
        /// <summary>
        /// 操作项
        /// </summary>
        public List<ActionItem> ActionItems = new List<ActionItem>();
    }

    /// <summary>
    /// 简易列表项
    /// </summary>
    public class LItem
    {

        /// <summary>
        /// 标题
        /// </summary>
        public string CataName { get; set; }

        /// <summary>
        /// 执行命令
        /// </summary>
        public string ActionParam { get; set; }

        /// <summary>
        /// 命令类型--主题列表时1=选中推荐2=指注
        /// </summary>
        public int ActionType { get; set; }

        /// <summary>
        /// 图片ID
        /// </summary>
        public string IMG { get; set; }

        /// <summary>
        /// 图片URL
        /// </summary>
        public string ImgUrl { get; set; }

        /// <summary>
        /// 封面URL
        /// </summary>
        public string cover { get; set; }

        /// <summary>
        ///  可用操作
        /// </summary>
        public List<ActionItem> ActionItems = new List<ActionItem>();
    }


    /// <summary>
    /// listddata扩展
    /// </summary>
    public class ListInfo
    {
        /// <summary>
        /// 列表标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 是否返回建
        /// </summary>
        public bool HasBack { get; set; }

        /// <summary>
        /// 返回键执行命令
        /// 
        /// api://items/list  type  itemid=0&sourceid=zendenex39...&type=typevalue&itemid=contentid&HasBack=1&BackParam=命令&ID=启动此模块的itemid
        ///-forumlist=sourceid=zendenex39_gdynam_topic_forunlist&parentid=父节点itemid&type=moduletype
        ///-viewtopic=sourceid=zendenex39_gdynam_topic&topicid=主题itemid&page=总页数&replycount=回复数
        ///-viewtopic=jump=1&sourceid=zendenex39_gdynam_topic&topicid=8&page=2
        ///-news=sourceid=zendenex20_gdynam_news&sortid=分类&recentupdate=1
        ///-(type=博物 化学物品 地图)activity=活动ID&type=type&bday=当前年月日&id=数据项ID
        /// </summary>
        public string BackParam { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 操作列表
        /// </summary>
        public List<ActionItem> ActionItems { get; set; }

        /// <summary>
        /// 简易列表项集合
        /// </summary>
        public List<LItem> LItems { get; set; }

        /// <summary>
        /// C对象
        /// </summary>
        public List<CItem> CItems { get; set; }

        /// <summary>
        /// 返回状态信息
        /// </summary>
        public StatusInfo StatusInfo { get;  set; }

        /// <summary>
        /// '分页信息
        /// </summary>
        public PageInfo PageInfo { get; set; }
      
       
        /// <summary>
        /// '关联C对象
        /// </summary>
        public CObject CObject { get; set; }
       
    }

    /// <summary>
    /// 内容展示块
    /// </summary>
    public class HtmlItem
    {
        
        /// <summary>
        /// ''' 0文字,1图片
        /// </summary>
        public int TYPE { get; set; }

      
        /// <summary>
        /// ''' 图片导航
        /// </summary>
        public int NAVID { get; set; }

     
        /// <summary>
        /// ''' 文字
        /// </summary>
        public string TXT { get; set; }

        
        /// <summary>
        /// ''' 图片URL
        /// </summary>
        public string IMGURL { get; set; }

        
        /// <summary>
        /// ''' 文字颜色
        /// </summary>
        public string FORECOLOR { get; set; }

      
        /// <summary>
        /// ''' 是否DIV文字
        /// </summary>
        public bool ISDIV { get; set; }

      
        /// <summary>
        /// ''' 链接URL
        /// </summary>
        public string URL { get; set; }
    }

    /// <summary>
    /// Content page result whose Items hold HtmlItem blocks; TYPE 0 is text and TYPE 1 is an image.
    /// </summary>
    public class ContentShow
    {
        public StatusInfo StatusInfo { get; set; }
        public PageInfo PageInfo { get; set; }
        public bool CanRefresh { get; set; }
        public string Title { get; set; }
        public string OrgHTML { get; set; }
        public string CorpTitle { get; set; }
        public string CorpAddDate { get; set; }
        public string CorpSource { get; set; }
        public List<ActionItem> ActionItems { get; set; }
        public List<HtmlItem> Items { get; set; }
        public CObject CObject { get; set; }


    }

    /// <summary>
    /// Login reply; ToggleLogin keeps LoginStr only when StatusInfo.Status is 1.
    /// </summary>
    public class UserRegLoginResult
    {
        public StatusInfo StatusInfo { get; set; }
        public string LoginStr { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// Present on the reply type but never read by ToggleLogin, which stores a fixed mask
        /// instead.
        /// </summary>
        public string PassWord { get; set; }
    }
    /// <summary>
    /// Form submit reply that carries only a status.
    /// </summary>
    public class ApiFormResult
    {
        /// <summary>
        /// '返回状态信息
        /// </summary>
        public StatusInfo StatusInfo { get; set; }
    }

    /// <summary>
    /// Form description: a title, the available actions and the form elements.
    /// </summary>
    public class ApiFormShow
    {
        /// <summary>
        /// '返回状态信息
        /// </summary>
        public StatusInfo StatusInfo { get; set; }

        /// <summary>
        ///  标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// '操作列表
        /// </summary>
        public List<ActionItem> ActionItems { get; set; }
       
        /// <summary>
        /// 元素列表
        /// </summary>
        public List<ApiFormItem> Items { get; set; }
       
    }

    /// <summary>
    /// Text and value pair; Text is what is shown, Value what is used.
    /// </summary>
    public class SItem
    {
        /// <summary>
        /// '显示文本
        /// </summary>
        public string Text { get; set; }

       
        /// <summary>
        /// '值
        /// </summary>
        public string Value { get; set; }
    }
}
