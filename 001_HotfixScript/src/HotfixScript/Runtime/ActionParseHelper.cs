/*
 * Turns one JSON description of an action node into a configured runtime node. The "typeName"
 * string picks the node class, and the keys of an optional "fields" object are copied onto that
 * node's public fields. Container entries also pass their "nodes" array to PushAction, and the
 * OnPushAction overrides of the containers in this document parse each element of that array
 * through ParseActionNode again, so a nested JSON tree becomes a nested node tree. Coordinates
 * arrive as "x_y" strings, and several distances and times arrive as integers in thousandths that
 * are scaled by 0.001. A type name that matches no case yields null rather than an exception.
 */
using HotfixScript.Runtime;
using LitJson;
using UnityEngine;

namespace HotfixScript.Runtime
{ 
    /// <summary>
    /// 动作解析器
    /// </summary>
    public class ActionParseHelper
    {
        //坐标解析器
        static Vector2 GetVectorByStr(string str)
        {
            // Splits on the underscore, so "1.5_-2" gives the parts "1.5" and "-2" and the result
            // (1.5, -2). A string with no underscore has only one part, and reading index 1 then
            // throws IndexOutOfRangeException. Any parts after the second are ignored.
            string[] vectorStrArray = str.Split('_');
            Vector2 vec2 = Vector2.zero;
            // TryParse writes straight into the vector component and leaves 0 there when the text
            // is not a number, so a bad part becomes 0 instead of an error. Parsing follows the
            // current culture's number format.
            float.TryParse(vectorStrArray[0], out vec2.x);
            float.TryParse(vectorStrArray[1], out vec2.y);
            return vec2;
        }

        /// <summary>
        /// 解析Action json数据
        /// </summary>
        public static ActionNode ParseActionNode(JsonData jsonData)
        {
            // The indexer throws when "typeName" is absent, so every node entry must carry it, and
            // its text alone selects the class below.
            string typeName = jsonData["typeName"].ToString();
            switch (typeName)
            {
                // Each leaf case follows the same pattern: create the node with its field
                // defaults, then overwrite only the keys that are present.
                case "ActionExcuteNode":
                    {
                        ActionExcuteNode excuteNode = new ActionExcuteNode();
                        // When "fields" is missing, the fallback is a JsonData holding the string
                        // "{}", not a parsed object. The object-type check below therefore fails
                        // and the node keeps all its defaults, which is also what happens when
                        // "fields" is present but is not an object.
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // Each key is optional, and ToString gives the value's text, so a
                            // number stored here becomes its digits.
                            if (fieldsData.ContainsKey("actionId"))
                                excuteNode.actionId = fieldsData["actionId"].ToString();
                        }
                        return excuteNode;
                    }
                case "CircleColliderNode":
                    {
                        CircleColliderNode colliderNode = new CircleColliderNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // The explicit (bool) and (int) casts need the JSON value to hold
                            // exactly that type, and LitJson throws InvalidCastException
                            // otherwise, for example for "true" written as a string or for an int
                            // written as 1.0.
                            if (fieldsData.ContainsKey("isMainCollider"))
                                colliderNode.isMainCollider = (bool)fieldsData["isMainCollider"];

                            // Offset and size use the "x_y" text form, so "0_0.5" becomes (0,
                            // 0.5).
                            if (fieldsData.ContainsKey("boxColliderOffset"))
                                colliderNode.boxColliderOffset = GetVectorByStr(fieldsData["boxColliderOffset"].ToString());

                            if (fieldsData.ContainsKey("boxColliderSize"))
                                colliderNode.boxColliderSize = GetVectorByStr(fieldsData["boxColliderSize"].ToString());

                            if (fieldsData.ContainsKey("isTrigger"))
                                colliderNode.isTrigger = (bool)fieldsData["isTrigger"];

                            if (fieldsData.ContainsKey("isStatic"))
                                colliderNode.isStatic = (bool)fieldsData["isStatic"];

                            if (fieldsData.ContainsKey("isIgnoreStatic"))
                                colliderNode.isIgnoreStatic = (bool)fieldsData["isIgnoreStatic"];
                            
                            // lifeTime is copied as a plain integer with no scaling, unlike the
                            // distances read in the move cases.
                            if (fieldsData.ContainsKey("lifeTime"))
                                colliderNode.lifeTime = (int)fieldsData["lifeTime"];
                        }
                        return colliderNode;
                    }
                // Here the JSON type name and the created class differ: a "UIOpenNode" entry
                // builds a UIConfigEventCallNode.
                case "UIOpenNode":
                    {
                        UIConfigEventCallNode callNode = new UIConfigEventCallNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            if (fieldsData.ContainsKey("viewId"))
                                callNode.viewId = (int)fieldsData["viewId"];
                        }

                        return callNode;
                    }
                case "MoveNavToPointNode":
                    {
                        MoveNavToPointNode navMove = new MoveNavToPointNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // endPoint uses the same "x_y" text form as the collider vectors.
                            if (fieldsData.ContainsKey("endPoint"))
                                navMove.endPoint = GetVectorByStr(fieldsData["endPoint"].ToString());

                            if (fieldsData.ContainsKey("propertyId"))
                                navMove.propertyId = (int)fieldsData["propertyId"];

                            // minDis is stored as an integer in thousandths, so 500 becomes 0.5f.
                            // Because the value is cast to int before the multiply, the JSON must
                            // hold an integer within int range.
                            if (fieldsData.ContainsKey("minDis"))
                                navMove.minDis = (int)fieldsData["minDis"] * 0.001f;
                        }
                        return navMove;
                    }
                case "MoveToDirNode":
                    {
                        MoveToDirNode dirMove = new MoveToDirNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // isSelfDir decides whether angle is added to the entity's own angle
                            // when the move starts, and angle itself is stored unscaled.
                            if (fieldsData.ContainsKey("isSelfDir"))
                                dirMove.isSelfDir = (bool)fieldsData["isSelfDir"];

                            if (fieldsData.ContainsKey("angle"))
                                dirMove.angle = (int)fieldsData["angle"];
                            
                            if (fieldsData.ContainsKey("propertyId"))
                                dirMove.propertyId = (int)fieldsData["propertyId"];

                            // moveTime stays in milliseconds, while maxDis is converted from
                            // thousandths, so 3000 becomes 3.0f.
                            if (fieldsData.ContainsKey("moveTime"))
                                dirMove.moveTime = (int)fieldsData["moveTime"];

                            if (fieldsData.ContainsKey("maxDis"))
                                dirMove.maxDis = (int)fieldsData["maxDis"] * 0.001f;
                        }
                        return dirMove;
                    }
                 // Reads the same keys as MoveNavToPointNode with the same conversions, but builds
                 // the direct point-move node.
                 case "MoveToPointNode":
                    {
                        MoveToPointNode pointMove = new MoveToPointNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            if (fieldsData.ContainsKey("endPoint"))
                                pointMove.endPoint = GetVectorByStr(fieldsData["endPoint"].ToString());

                            if (fieldsData.ContainsKey("propertyId"))
                                pointMove.propertyId = (int)fieldsData["propertyId"];

                            if (fieldsData.ContainsKey("minDis"))
                                pointMove.minDis = (int)fieldsData["minDis"] * 0.001f;
                        }
                        return pointMove;
                    }
                 // Five of the seven keys are copied as they are. moveSpeed and overDis are scaled
                 // from thousandths, so an overDis of 250 means 0.25f.
                 case "SLineMoveNode":
                    {
                        SLineMoveNode sLineMove = new SLineMoveNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            if (fieldsData.ContainsKey("endPoint"))
                                sLineMove.endPoint = GetVectorByStr(fieldsData["endPoint"].ToString());

                            if (fieldsData.ContainsKey("propertyId"))
                                sLineMove.propertyId = (int)fieldsData["propertyId"];

                            if (fieldsData.ContainsKey("isUseCurrX"))
                                sLineMove.isUseCurrX = (bool)fieldsData["isUseCurrX"];

                            if (fieldsData.ContainsKey("isUseCurrY"))
                                sLineMove.isUseCurrY = (bool)fieldsData["isUseCurrY"];

                            if (fieldsData.ContainsKey("moveSpeed"))
                                sLineMove.moveSpeed = (int)fieldsData["moveSpeed"] * 0.001f;

                            // isSLineDir is an integer, not a bool: SLineMoveNode moves straight
                            // when it is 0 and uses its sign to choose which side the first arc
                            // bends.
                            if (fieldsData.ContainsKey("isSLineDir"))
                                sLineMove.isSLineDir = (int)fieldsData["isSLineDir"];

                            if (fieldsData.ContainsKey("overDis"))
                                sLineMove.overDis = (int)fieldsData["overDis"] * 0.001f;
                        }
                        return sLineMove;
                    }
                case "ScaleSizeNode":
                    {
                        ScaleSizeNode scaleNode = new ScaleSizeNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // All three scale values stay integers here, and ScaleSizeNode treats
                            // scale and targetScale as percentages, so 150 means 1.5.
                            if (fieldsData.ContainsKey("scale"))
                                scaleNode.scale = (int)fieldsData["scale"];
                            
                            if (fieldsData.ContainsKey("speed"))
                                scaleNode.speed = (int)fieldsData["speed"];

                            if (fieldsData.ContainsKey("targetScale"))
                                scaleNode.targetScale = (int)fieldsData["targetScale"];
                        }
                        return scaleNode;
                    }
                case "DelayWaitNode":
                    {
                        DelayWaitNode delayNode = new DelayWaitNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // Delay values stay in milliseconds, and no 0.001 scaling is applied
                            // to any timer in this case or the next two.
                            if (fieldsData.ContainsKey("delayTime"))
                                delayNode.delayTime = (int)fieldsData["delayTime"];
                        }
                        return delayNode;
                    }
                case "RandomDelayWaitNode":
                    {
                        RandomDelayWaitNode delayNode = new RandomDelayWaitNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // The two bounds are copied independently, so either one may be absent
                            // and keep its default of 0.
                            if (fieldsData.ContainsKey("delayTimeMin"))
                                delayNode.delayTimeMin = (int)fieldsData["delayTimeMin"];

                            if (fieldsData.ContainsKey("delayTimeMax"))
                                delayNode.delayTimeMax = (int)fieldsData["delayTimeMax"];
                        }
                        return delayNode;
                    }
                case "TimeLifeNode":
                    {
                        TimeLifeNode lifeNode = new TimeLifeNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            if (fieldsData.ContainsKey("time"))
                                lifeNode.time = (int)fieldsData["time"];
                        }
                        return lifeNode;
                    }
                 case "PropertyAddNode":
                    {
                        PropertyAddNode actionNode = new PropertyAddNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // propertyId selects which entity property the node writes, and
                            // propertyValue is the integer it writes there.
                            if (fieldsData.ContainsKey("propertyId"))
                                actionNode.propertyId = (int)fieldsData["propertyId"];

                            if (fieldsData.ContainsKey("propertyValue"))
                                actionNode.propertyValue = (int)fieldsData["propertyValue"];
                        }
                        return actionNode;
                    }
                case "UnitObjectNode":
                    {
                        UnitObjectNode actionNode = new UnitObjectNode();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // resAsset is taken as text and handed to the entity unchanged when
                            // the node runs.
                            if (fieldsData.ContainsKey("resAsset"))
                                actionNode.resAsset = fieldsData["resAsset"].ToString();
                        }
                        return actionNode;
                    }
                // From here on the "nodes" key is read without a ContainsKey check, so a container
                // entry that lacks it makes the indexer throw.
                case "BreakContainer":
                    {
                        BreakContainer breakContainer = new BreakContainer();
                        breakContainer.PushAction(jsonData["nodes"]);
                        return breakContainer;
                    }
                // No fields are read for BreakContainer, ConditionAnd, ConditionOR, Parallel or
                // Sequence, so their entries need only the type name and the children array.
                case "ConditionAnd":
                    {
                        ConditionAnd opAnd = new ConditionAnd();
                        opAnd.PushAction(jsonData["nodes"]);
                        return opAnd;
                    }
                case "ConditionOR":
                    {
                        ConditionOR opOr = new ConditionOR();
                        opOr.PushAction(jsonData["nodes"]);
                        return opOr;
                    }
                case "LoopContainer":
                    {
                        LoopContainer loopContainer = new LoopContainer();
                        // Fields are applied before PushAction runs. loopTime comes in
                        // thousandths, so 1500 becomes 1.5f, while loopCount is a plain count.
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            if (fieldsData.ContainsKey("loopCount"))
                                loopContainer.loopCount = (int)fieldsData["loopCount"];

                            if (fieldsData.ContainsKey("loopTime"))
                                loopContainer.loopTime = (int)fieldsData["loopTime"] * 0.001f;
                        }

                        loopContainer.PushAction(jsonData["nodes"]);
                        return loopContainer;
                    }
                case "Parallel":
                    {
                        Parallel parallel = new Parallel();
                        parallel.PushAction(jsonData["nodes"]);
                        return parallel;
                    }


                case "RandomContainer":
                    {
                        RandomContainer randomContainer = new RandomContainer();
                        JsonData fieldsData = jsonData.ContainsKey("fields") ? jsonData["fields"] : new JsonData("{}");
                        if (fieldsData.GetJsonType() == JsonType.Object)
                        {
                            // randomMin, randomMax and isParallel are copied raw, with no scaling.
                            if (fieldsData.ContainsKey("randomMin"))
                                randomContainer.randomMin = (int)fieldsData["randomMin"];

                            if (fieldsData.ContainsKey("randomMax"))
                                randomContainer.randomMax = (int)fieldsData["randomMax"];

                            if (fieldsData.ContainsKey("isParallel"))
                                randomContainer.isParallel = (bool)fieldsData["isParallel"];
                        }

                        randomContainer.PushAction(jsonData["nodes"]);
                        return randomContainer;
                    }
                case "Sequence":
                    {
                        Sequence sequence = new Sequence();
                        sequence.PushAction(jsonData["nodes"]);
                        return sequence;
                    }
            }

            // Reached only for a typeName that no case matches. The containers in this document
            // store the result straight into their child arrays, so the null stays in that slot.
            return null;
        }
    }
}
